/*
 * Keeps a process-wide table of contacts keyed by username, lowercased name and type. The table is
 * mirrored to contacts.dat through FileEncryptor and merged with the YouTube contact list from
 * TubeMgr. Every read or change of the table happens under one static lock, and every change
 * rewrites the whole file from the table as space-separated lines. Adding a contact, or removing a
 * batch, runs on a new thread and reports back through a delegate stored in a field, so the
 * callback runs on that worker thread. The init method rebuilds the table from both sources; it
 * runs at type load, before each add, and on each read of Contacts.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using TwitterVB2;

namespace SolvaRex
{
    /// <summary>
    /// Instances serve both as records in the table and as requests passed to the add, remove,
    /// exist and auto-send checks; the table matches them by the composite key Username + Name +
    /// Type, not by reference.
    /// </summary>
    class Contact
    {
        /// <summary>
        /// Guards ContactsHash; every method here that touches the table takes this lock. The
        /// Monitor.PulseAll calls inside each lock only wake threads blocked in Monitor.Wait on
        /// this object.
        /// </summary>
        static readonly object HashTableLocker = new object();
        /// <summary>
        /// Built once at type load by init, then replaced wholesale at the start of each add.
        /// </summary>
        static Hashtable ContactsHash = init();

        public String Name;
        public Contact.Types Type;
        public Boolean AutoSend;
        public String Password;
        public String Username;

        public enum Types
        {
            YouTube = 0,
            Email = 1,
            Twitter = 2,
            Error = 3
        }

        /// <summary>
        /// Defaults Username to ConfigManager.MainUsername, the same value the Contacts property
        /// filters on.
        /// </summary>
        public Contact(String Name, Contact.Types Type, Boolean AutoSend, String Password) : this(Name, Type, AutoSend, Password, ConfigManager.MainUsername) {
            
        }

        public Contact(String Name, Contact.Types Type, Boolean AutoSend, String Password, String Username) {
            // Lowercased so the composite key matches whatever case the caller used; Username and
            // Password are kept as given. A null Name throws here.
            this.Name = Name.ToLower();
            this.Type = Type;
            this.AutoSend = AutoSend;
            this.Password = Password;
            this.Username = Username;
        }

        /// <summary>
        /// Returns at once; the callback is invoked later from the worker thread with the final
        /// type and success flag, so a UI callback runs off the UI thread.
        /// </summary>
        public void AddContact(Contact.NotifyContactStatus callback) {
            notifyAddContactStatus = callback;
            new Thread(this.Thread_AddContact).Start();
        }

        /// <summary>
        /// Per instance, so concurrent adds of different Contact objects each keep their own
        /// callback.
        /// </summary>
        private NotifyContactStatus notifyAddContactStatus;

        private void Thread_AddContact() {
            Boolean bStatus = true;

            lock (HashTableLocker) {
                // Reloads from contacts.dat and TubeMgr first, so the duplicate check sees entries
                // written since the last load.
                ContactsHash = init();

                // Example: Username "main", Name "bob" and Type YouTube give the key
                // "mainbobYouTube"; if that key exists, the add reports false without any remote
                // call.
                bStatus = !ContactsHash.ContainsKey(Username + Name + Type);

                Monitor.PulseAll(HashTableLocker);
            }

            // The lock is released during the remote YouTube or Twitter call, so another thread
            // may cache the same key meanwhile; the indexer set below copes with that.
            if (bStatus) {
                if (Type == Contact.Types.YouTube) {
                    bStatus = TubeMgr.AddNewContact(Name);
                } else if (Type == Contact.Types.Twitter) {
                    try {
                        bStatus = true;
                        TwitterAPI api = new TwitterAPI();
                        // For Twitter contacts, Password carries "user?pass"; a value without '?'
                        // makes records[1] throw, and the catch then turns the contact into an
                        // Error.
                        String[] records = Password.Split('?');
                        String username = records[0];
                        String password = records[1];
                        api.AuthenticateWith(TwitterPanel.ConsumerKey, TwitterPanel.ConsumerSecret, username, password);
                        // A failed authentication or post throws into the catch below.
                        api.Update("I've just signed in with @SolvaRex, the ultimate #YouTube Uploader! Download from http://www.videotool.example (" + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ")");
                    } catch (Exception e) {
                        // An error whose message contains "duplicate" still counts as success; any
                        // other error sets Type to Error, and the callback receives that type.
                        if (!e.Message.Contains("duplicate")) {
                            bStatus = false;
                            Type = Contact.Types.Error;
                        }
                    }
                }

                if (bStatus) {
                    lock (HashTableLocker) {
                        // Set, not Add: the same contact may have been cached since the check above.
                        ContactsHash[Username + Name + Type] = this;

                        Monitor.PulseAll(HashTableLocker);

                        // The whole table is written back, so after this write contacts.dat holds
                        // exactly the table's entries, in Hashtable enumeration order.
                        String[] strContacts = new String[ContactsHash.Count];
                        IDictionaryEnumerator id = ContactsHash.GetEnumerator();

                        for (int i = 0; id.MoveNext(); i++) {
                            Contact c = id.Value as Contact;
                            // Saved line format is "Username Name Type AutoSend Password",
                            // separated by spaces. init splits on ' ' into at most five fields, so
                            // only the password may contain a space.
                            strContacts[i] = c.Username + " " + c.Name + " " + c.Type + " " + c.AutoSend + " " + c.Password;
                        }

                        FileEncryptor.Write("contacts.dat", strContacts);
                    }
                }
            }

            // Called on every path, including the duplicate case, with the Type as it now stands.
            notifyAddContactStatus(Type, bStatus);
        }

        /// <summary>
        /// Static fields read by the worker thread when it runs; they hold the list and callback
        /// from the latest RemoveContacts call.
        /// </summary>
        static ArrayList contactsToDelete;
        static NotifyContactStatusNoParams notifyDeleteContactStatus;
        public static void RemoveContacts(ArrayList contactsToDelete, NotifyContactStatusNoParams callback) {
            Contact.contactsToDelete = contactsToDelete;
            notifyDeleteContactStatus = callback;

            new Thread(Thread_RemoveContacts).Start();
        }

        /// <summary>
        /// Removes each contact in list order and ignores each result; the callback takes no
        /// arguments, so a failed removal is not reported.
        /// </summary>
        private static void Thread_RemoveContacts() {
            for (int i = 0; i < contactsToDelete.Count; i++) {
                Contact c = contactsToDelete[i] as Contact;
                c.RemoveContact();
            }

            notifyDeleteContactStatus();
        }

        /// <summary>
        /// Unlike adding, this does not reload through init, so it checks only the in-memory table.
        /// The YouTube removal runs while the lock is held, so other table users wait for it.
        /// </summary>
        private Boolean RemoveContact() {
            Boolean bStatus = true;

            lock (HashTableLocker) {
                bStatus = ContactsHash.ContainsKey(Username + Name + Type);

                if (bStatus) {
                    if (Type == Contact.Types.YouTube) {
                        // If TubeMgr refuses, the entry stays in both the table and the file.
                        bStatus = TubeMgr.RemoveContact(Name);
                    }

                    if (bStatus) {
                        ContactsHash.Remove(Username + Name + Type);

                        String[] strContacts = new String[ContactsHash.Count];
                        IDictionaryEnumerator id = ContactsHash.GetEnumerator();

                        for (int i = 0; id.MoveNext(); i++) {
                            Contact c = id.Value as Contact;
                            strContacts[i] = c.Username + " " + c.Name + " " + c.Type + " " + c.AutoSend + " " + c.Password;
                        }

                        FileEncryptor.Write("contacts.dat", strContacts);
                    }
                }

                Monitor.PulseAll(HashTableLocker);
            }

            return bStatus;
        }

        /// <summary>
        /// Looks up the stored contact by this object's key and copies this object's AutoSend onto
        /// it, so the caller passes a Contact with the new flag already set. Returns false when the
        /// key is absent.
        /// </summary>
        public Boolean SetAutoSend() {
            Boolean bStatus = true;

            lock (HashTableLocker) {
                bStatus = ContactsHash.ContainsKey(Username + Name + Type);

                if (bStatus) {
                    Contact c = ContactsHash[Username + Name + Type] as Contact;
                    ContactsHash.Remove(Username + Name + Type);
                    c.AutoSend = AutoSend;
                    ContactsHash.Add(Username + Name + Type, c);

                    String[] strContacts = new String[ContactsHash.Count];
                    IDictionaryEnumerator id = ContactsHash.GetEnumerator();

                    for (int i = 0; id.MoveNext(); i++) {
                        c = id.Value as Contact;
                        strContacts[i] = c.Username + " " + c.Name + " " + c.Type + " " + c.AutoSend + " " + c.Password;
                    }

                    FileEncryptor.Write("contacts.dat", strContacts);
                }

                Monitor.PulseAll(HashTableLocker);
            }

            return bStatus;

        }

        public delegate void NotifyContactStatus(Contact.Types type, Boolean status);
        public delegate void NotifyContactStatusNoParams();

        /// <summary>
        /// Builds a fresh table from the TubeMgr contacts, under the default username with AutoSend
        /// false, then adds the saved lines from contacts.dat and writes the merged result back. It
        /// takes no lock itself; apart from the static field initializer, its callers hold
        /// HashTableLocker.
        /// </summary>
        private static Hashtable init() {
            Hashtable ContactsHash = new Hashtable();
            String[] strSavedContacts = FileEncryptor.Read("contacts.dat");
            String[] youTubeContacts = TubeMgr.getContacts();

            foreach (String strYouTubeContact in youTubeContacts) {
                Contact record = new Contact(strYouTubeContact, Contact.Types.YouTube, false, "");
                // Add throws if TubeMgr returns the same name twice, or two names that differ only
                // in case.
                ContactsHash.Add(record.Username + record.Name + Contact.Types.YouTube, record);
            }

            if (strSavedContacts != null) {
                
                foreach (String strSavedContact in strSavedContacts) {
                    // Example: "main bob YouTube True a b" splits into five fields with Password
                    // "a b", while a four-field line leaves Password empty. A line with fewer than
                    // four fields, an unknown type or a non-boolean flag throws.
                    String[] strContactValues = strSavedContact.Split(new Char[] { ' ' }, 5);
                    String Username = strContactValues[0];
                    String Name = strContactValues[1];
                    Contact.Types Type = (Contact.Types)Enum.Parse(typeof(Contact.Types), strContactValues[2]);
                    Boolean AutoSend = Convert.ToBoolean(strContactValues[3]);
                    String Password = "";
                    if (strContactValues.Length == 5)
                        Password = strContactValues[4];

                    Contact record = new Contact(Name, Type, AutoSend, Password, Username);
                    String key = record.Username + record.Name + record.Type;

                    // When a saved line's key is already present, it replaces the earlier entry
                    // only for YouTube, bringing in the saved AutoSend and Password, and the last
                    // such line wins; for other types the first line read is kept.
                    if (!ContactsHash.ContainsKey(key))
                        ContactsHash.Add(key, record);
                    else if (ContactsHash.ContainsKey(key) && Type == Contact.Types.YouTube) {
                        ContactsHash.Remove(key);
                        ContactsHash.Add(key, record);
                    }
                }
            } 

            // rewrite all so contains youtube users
            strSavedContacts = new String[ContactsHash.Count];
            // Rewriting also drops duplicate saved lines and puts every entry back into the single
            // saved format.
            IDictionaryEnumerator id = ContactsHash.GetEnumerator();

            for (int i = 0; id.MoveNext(); i++) {
                Contact c = id.Value as Contact;
                strSavedContacts[i] = c.Username + " " + c.Name + " " + c.Type + " " + c.AutoSend + " " + c.Password;
            }

            FileEncryptor.Write("contacts.dat", strSavedContacts);
            return ContactsHash;
        }

        /// <summary>
        /// Returns the lowercased name, so controls that display a Contact show that name.
        /// </summary>
        public override String ToString() {
            return Name;
        }

        public Boolean Exist() {
            Boolean exists = true;
            lock (HashTableLocker) {
                // Checks only the in-memory table, without reloading from disk.
                exists = ContactsHash.Contains(Username + Name + Type);
                Monitor.PulseAll(HashTableLocker);
            }

            return exists;
        }

        /// <summary>
        /// Reloads from disk on every read and returns only contacts whose Username equals
        /// ConfigManager.MainUsername. Any of those missing from the shared table are added without
        /// replacing existing entries; the reloaded table itself is not kept.
        /// </summary>
        public static Contact[] Contacts {
            get {
                ArrayList values = new ArrayList();
                ArrayList cons = new ArrayList();
                lock (HashTableLocker)
                    values.AddRange(init().Values);

                for (int i = 0; i < values.Count; i++) {
                    Contact c = values[i] as Contact;

                    if (c.Username == ConfigManager.MainUsername) {
                        cons.Add(c);
                        String key = c.Username + c.Name + c.Type;
                        lock (HashTableLocker) {
                            if (!ContactsHash.Contains(key))
                                ContactsHash.Add(key, c);

                            Monitor.PulseAll(HashTableLocker);
                        }
                    }
                }
                
                return (Contact[])cons.ToArray(typeof(Contact));
            }
        }

        /// <summary>
        /// Filters a snapshot of the in-memory table, without reloading and without the username
        /// filter that Contacts applies; the result follows Hashtable enumeration order.
        /// </summary>
        public static Contact[] GetByType(Contact.Types type) {
            ArrayList contactsByType = new ArrayList();
            ICollection con = null;

            lock (HashTableLocker) {
                // A copy, since other threads change the table once the lock is released.
                con = new ArrayList(ContactsHash.Values);

                Monitor.PulseAll(HashTableLocker);
            }

            IEnumerator enu = con.GetEnumerator();

            while (enu.MoveNext()) {
                Contact c = enu.Current as Contact;
                if (c.Type == type)
                    contactsByType.Add(c);
            }

            return (Contact[])contactsByType.ToArray(typeof(Contact));
        }
    }
}
