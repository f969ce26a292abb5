/*
 * Saves objects to XML files and loads them back with XmlSerializer, either as a single value of
 * type T or as a List<T>. The file is named either by a full path or by a folder and file name
 * joined with a backslash. Every method wraps its file access in a try block. On success it logs
 * an Info entry through Logger and returns true; on failure it logs the exception message as an
 * Error and returns false instead of throwing. The Read overloads assign the ref argument only
 * after deserialization and the cast both succeed, so on failure the caller's value stays
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;


namespace DorveTra.MCE
{
    class SaveFile
    {

        //Save And Read File
        public static Boolean Read<T>(string fullFileName, ref T Items)
        {
            //指定型別
            XmlSerializer Serializer = new XmlSerializer(typeof(T));
            // The serializer is created before this try block, so an exception from the
            // XmlSerializer constructor, such as for a type it cannot handle, reaches the caller
            // instead of producing a false result.
            try
            {
                //讀檔
                using (StreamReader sr = new StreamReader(fullFileName))
                    Items = (T)Serializer.Deserialize(sr);
                // The message has no space before the suffix, so reading cfg\a.xml logs "load
                // cfg\a.xmlFile.".
                Logger.Write("SaveFile", "Read", Logger.Level.Info, "load " + fullFileName + "File.");
            }
            catch (Exception ex)
            {
                Logger.Write("SaveFile", "Read", Logger.Level.Error, fullFileName + " " + ex.Message);
                return false;
            }
            return true;
        }

        public static Boolean Read<T>(String Path, string XmlFileName, ref T Items)
        {
            // The folder and name are joined with a single backslash and nothing else. Path "cfg"
            // and "a.xml" give "cfg\a.xml", and a Path that already ends in a backslash yields a
            // doubled separator.
            String _FileName = Path + "\\" + XmlFileName;
            //指定型別
            XmlSerializer Serializer = new XmlSerializer(typeof(T));
            try
            {
                //讀檔
                using (StreamReader sr = new StreamReader(_FileName))
                    Items = (T)Serializer.Deserialize(sr);
                Logger.Write("SaveFile", "Read", Logger.Level.Info, "load " + _FileName + "File.");
            }
            catch (Exception ex)
            {
                Logger.Write("SaveFile", "Read", Logger.Level.Error, _FileName + " " + ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// With a List&lt;X&gt; argument, both this overload and the ref T overload fit. C# picks
        /// this one as the more specific, and both build the same serializer for List&lt;X&gt;, so
        /// the result is the same.
        /// </summary>
        public static Boolean Read<T>(string fullFileName, ref List<T> Items)
        {
            //指定型別
            XmlSerializer Serializer = new XmlSerializer(typeof(List<T>));
            try
            {
                //讀檔
                using (StreamReader sr = new StreamReader(fullFileName))
                    Items = (List<T>)Serializer.Deserialize(sr);
                Logger.Write("SaveFile", "Read", Logger.Level.Info, "load " + fullFileName + "File.");
            }
            catch (Exception ex)
            {
                Logger.Write("SaveFile", "Read", Logger.Level.Error, fullFileName + " " + ex.Message);
                return false;
            }
            return true;
        }

        public static Boolean Read<T>(string Path, string XmlFileName, ref List<T> Items)
        {
            String _FileName = Path + "\\" + XmlFileName;
            //指定型別
            XmlSerializer Serializer = new XmlSerializer(typeof(List<T>));
            try
            {
                //讀檔
                using (StreamReader sr = new StreamReader(_FileName))
                    Items = (List<T>)Serializer.Deserialize(sr);
                Logger.Write("SaveFile", "Read", Logger.Level.Info, "load " + _FileName + "File.");
            }
            catch (Exception ex)
            {
                Logger.Write("SaveFile", "Read", Logger.Level.Error, _FileName + " " + ex.Message);
                return false;
            }
            return true;
        }

        public static Boolean Write<T>(string fullFileName, T Items)
        {
            //指定型別
            XmlSerializer Serializer = new XmlSerializer(typeof(T));
            try
            {
                // StreamWriter opens the file for overwriting and creates it if it is missing, so
                // the old contents are gone before Serialize runs. A failure during serialization
                // can leave the file empty or incomplete while the method returns false, and a
                // missing folder also ends in false.
                using (StreamWriter sw = new StreamWriter(fullFileName))
                    Serializer.Serialize(sw, Items);
                Logger.Write("SaveFile", "Write", Logger.Level.Info, "Save " + fullFileName + "File.");
            }
            catch (Exception ex)
            {
                Logger.Write("SaveFile", "Write", Logger.Level.Error, fullFileName + " " + ex.Message);
                return false;
            }
            return true;
        }

        public static Boolean Write<T>(String Path, string XmlFileName, T Items)
        {
            //指定型別
            XmlSerializer Serializer = new XmlSerializer(typeof(T));
            // The name is joined the same way as in Read: folder, one backslash, file name.
            string _FileName = Path + "\\" + XmlFileName;
            try
            {
                using (StreamWriter sw = new StreamWriter(_FileName))
                    Serializer.Serialize(sw, Items);
                Logger.Write("SaveFile", "Write", Logger.Level.Info, "Save " + _FileName + "File.");
            }
            catch (Exception ex)
            {
                Logger.Write("SaveFile", "Write", Logger.Level.Error, _FileName + " " + ex.Message);
                return false;
            }
            return true;
        }

        public static Boolean Write<T>(string fullFileName, List<T> Items)
        {
            //指定型別
            XmlSerializer Serializer = new XmlSerializer(typeof(List<T>));
            try
            {
                using (StreamWriter sw = new StreamWriter(fullFileName))
                    Serializer.Serialize(sw, Items);
                Logger.Write("SaveFile", "Write", Logger.Level.Info, "Save " + fullFileName + "File.");
            }
            catch (Exception ex)
            {
                Logger.Write("SaveFile", "Write", Logger.Level.Error, fullFileName + " " + ex.Message);
                return false;
            }
            return true;
        }

        public static Boolean Write<T>(String Path, string XmlFileName, List<T> Items)
        {
            //指定型別
            XmlSerializer Serializer = new XmlSerializer(typeof(List<T>));
            string _FileName = Path + "\\" + XmlFileName;
            try
            {
                using (StreamWriter sw = new StreamWriter(_FileName))
                    Serializer.Serialize(sw, Items);
                Logger.Write("SaveFile", "Write", Logger.Level.Info, "Save " + _FileName + "File.");
            }
            catch (Exception ex)
            {
                Logger.Write("SaveFile", "Write", Logger.Level.Error, _FileName + " " + ex.Message);
                return false;
            }
            return true;
        }
    }
}
