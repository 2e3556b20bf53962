/*
 * Sends a multipart POST body in pieces: the header bytes, then the data stream, then the footer
 * bytes, written into a caller-supplied request stream. One running position counts bytes across
 * all three parts. Each UploadChunk call writes up to ChunkSize bytes from the part that this
 * position falls in, and a piece never spans two parts. All the properties must be set first, and
 * the caller repeats UploadChunk while it returns true.
 */
using System;
using System.IO;
using System.Net;

namespace SolvaRex{
    public class UploadContext
    {

        public HttpWebRequest request;
        private byte[] header;
        private Stream dataStream;
        private byte[] footer;
        private Stream requestStream;
        private long currentPosition; //this variable holds info that that part of multipart body that is being sent to youTube
        /// <summary>
        /// Upper limit on the bytes written by one UploadChunk or UpdateChunk call.
        /// </summary>
        private int chunkSize;

        public UploadContext(string url) {

            request = (HttpWebRequest)WebRequest.Create(url);
            // A timeout of -1 means the request never times out, so long uploads aren't cut off.
            request.Timeout = -1;
            request.Method = "POST";
            
            // The proxy is addressed as address:port, and false means local addresses also go
            // through it.
            if (ConfigManager.UseProxy){
                request.Proxy = new WebProxy(ConfigManager.ProxyAddress+":"+ConfigManager.ProxyPort, false);
            }
        }

        public HttpWebRequest Request
        {
            get { return this.request; }
            set { request = value; }
        }

        public byte[] Header
        {
            get { return this.header; }
            set { this.header = value; }
        }

        public Stream DataStream
        {
            get { return dataStream; }
            set { dataStream = value; }
        }

        public byte[] Footer
        {
            get { return footer; }
            set { footer = value; }
        }

        public Stream RequestStream
        {
            get { return requestStream; }
            set { requestStream = value; }
        }

        public long CurrentPosition
        {
            get { return this.currentPosition; }
        }
        public int ChunkSize
        {
            get { return this.chunkSize; }
            set { this.chunkSize = value; }
        }

        /// <summary>
        /// Example: with a 100-byte header, a 1000-byte data stream, a 50-byte footer and ChunkSize
        /// 64, the calls write 64 and then 36 header bytes. They then write fifteen 64-byte data
        /// pieces and one 40-byte piece, then the 50 footer bytes. The last call returns false at
        /// position 1150.
        /// </summary>
        public bool UploadChunk()
        {
            int toRead;
            int currentReadLocation;
            if (currentPosition < header.LongLength)
            {
                // we need to add the header
                toRead = Math.Min(this.chunkSize, (int)(header.LongLength - this.currentPosition));
                currentReadLocation = Convert.ToInt32(this.currentPosition);

                requestStream.Write(this.header, (int)this.currentPosition, toRead);

                this.currentPosition += toRead;
            }
            else if (this.currentPosition < this.header.LongLength + this.dataStream.Length)
            {
                // we need to add the file data
                toRead = (int)Math.Min(this.chunkSize, this.header.LongLength + this.dataStream.Length - this.currentPosition);

                // Read from file
                byte[] fileBuffer = new byte[toRead];
                // The data is read sequentially from the stream's current position, which must be
                // its start.
                currentReadLocation = 0;
                int remainingToRead = toRead;
                // Read may return fewer bytes than asked for, so this loops until the buffer is
                // full. Reaching the end early throws.
                while (remainingToRead > 0)
                {
                    int read = dataStream.Read(fileBuffer, currentReadLocation, remainingToRead);
                    if (read <= 0)
                        throw new EndOfStreamException(
                            string.Format("End of file reached with {0} bytes left to read", remainingToRead));
                    remainingToRead -= read;
                    currentReadLocation += read;
                }

                // Write to request
                requestStream.Write(fileBuffer, 0, toRead);
                this.currentPosition += toRead;
            }
            else
            {
                // we need to add the footer
                toRead = Math.Min(chunkSize,
                                  (int)
                                  (this.header.LongLength + this.dataStream.Length + this.footer.LongLength -
                                   this.currentPosition));
                // The footer offset is the overall position minus the header and data lengths.
                currentReadLocation = Convert.ToInt32(this.currentPosition - this.header.LongLength - this.dataStream.Length);

                requestStream.Write(this.footer, currentReadLocation, toRead);

                this.currentPosition += toRead;
            }

            return this.currentPosition < this.header.LongLength + this.dataStream.Length + this.footer.LongLength;
        }

        public bool UpdateChunk()
        {
            // Only the header is sent here, and its length alone decides the return value.
            int toRead = Math.Min(this.chunkSize, (int)(header.LongLength - this.currentPosition));

            requestStream.Write(this.header, (int)this.currentPosition, toRead);

            this.currentPosition += toRead;

            return this.currentPosition < this.header.LongLength;
        }

        public int PercentComplete
        {
            get
            {
                // Integer division rounds down, so 575 of 1150 bytes gives 50.
                return
                    Convert.ToInt32(this.currentPosition * 100 /
                                    (this.header.LongLength + this.dataStream.Length + this.footer.LongLength));
            }

        }

    }
}
