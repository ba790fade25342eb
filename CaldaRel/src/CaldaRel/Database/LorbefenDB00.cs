/*
 * Reads one delimited table from a file whose bytes are masked with XOR 0x31. The public getBytes
 * delegate can be replaced; by default it joins the relative path onto DBPath and reads the whole
 * file. DBPath falls back to the fixed root folder while dbPath is null. ReadTable unmasks the
 * buffer in place and picks UTF-16 or ASCII from a two-byte marker. It then splits the text into
 * records and each record into fields, and returns the first record as the field names and the
 * rest as data.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;

namespace CaldaRel.Database
{
    public static class LorbefenDB00
    {
        private const string rootPath = "/Users/jdoe/Documents/Workshop/MotorFile";
        private static string DBPath
        {
            get
            {
                if (dbPath != null) return dbPath;
                return rootPath;
            }
            set
            {
                dbPath = value;
            }
        }
        
        public delegate byte[] GetBytes(string path);
        public static string dbPath = null;

        public struct Table
        {
            public string[] Fields;
            public string[][] Data;
        }

        public static GetBytes getBytes = (string path) =>
        {
            path = Path.Combine(DBPath, path);
            return File.ReadAllBytes(path);
        };

        public static Table ReadTable(string relativePath)
        {
            var buffer = getBytes(relativePath);
            
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] ^= 0x31;
            }
            
            string text;
            string[] splitter, itemDelimiter;
            
            // The marker is checked after unmasking, and the UTF-16 path skips those two bytes; an
            // empty buffer throws an index exception here.
            if (buffer[0] == 0xCE && buffer[1] == 0xCF)
            {
                text = new UnicodeEncoding().GetString(buffer, 2, buffer.Length - 2);
                splitter = new[] { "ㄼㄻ" };
                itemDelimiter = new[] { "ㄼㄸ" };
            }
            else
            {
                text = new ASCIIEncoding().GetString(buffer);
                splitter = new[] { "<1;1" };
                itemDelimiter = new[] { "<181" };
            }
            
            // Empty records are dropped, but empty fields are kept, so every field stays at its
            // column position under the header names.
            var lines = text.Split(splitter, StringSplitOptions.RemoveEmptyEntries)
            .Select(line => line.Split(itemDelimiter, StringSplitOptions.None));

            return new Table
            {
                Fields = lines.ElementAt(0),
                Data = lines.Skip(1).ToArray()
            };
        }
    }
}
