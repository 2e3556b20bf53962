namespace SolvaRex
{
    /// <summary>
    /// A message from TubeMgr to UploadQueueMgr about the current upload.
    /// </summary>
    public class TubeMsg
    {
        public enum MsgType { Uploading, Finished, Error, Retry };

        private MsgType _type;
        public string Text;

        public TubeMsg.MsgType Type
        {
            get { return _type; }
            set { _type = value; }
        }
    }
}
