/*
 * Keeps one shared Communication object, created the first time Instance is read; besides that,
 * the class has only an empty public constructor.
 */
using Server.Events;
using System.Collections.Concurrent;
using System.IO.Ports;

namespace Server
{
    public class Communication
    {
        private static readonly object lockObj = new object();
        /// <summary>
        /// Volatile so a thread reading it outside the lock sees the reference once it is assigned.
        /// </summary>
        private static volatile Communication instance = null;
        public static Communication Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        // Checked again inside the lock so a thread that waited on the lock does
                        // not create a second instance.
                        if (instance == null)
                        {
                            instance = new Communication();
                        }
                    }
                }
                return instance;
            }
        }

        #region Methods

        public Communication()
        {

        }

        #endregion

    }
}
