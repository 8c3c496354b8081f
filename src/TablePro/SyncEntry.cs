/*
 * Serializable record carrying three strings, each defaulting to empty, and a byte buffer left
 * null.
 */
using System;

namespace TablePro
{
    [Serializable]
    public class SyncEntry
    {
        public string SaveName="";
        public string Ccode="";
        public byte[] buffer;
        public string DBCol="";

        public SyncEntry()
        {
        }
    }
}
