/*
 * Stand-in for Norrano.Xml, the maker's configuration-file helper: a small working replacement
 * that reads and writes one object as an XML file with XmlSerializer. Only the members that
 * ConnectBotPreferences calls.
 */
namespace Norrano.Xml
{
    using System;
    using System.IO;
    using System.Xml.Serialization;

    public abstract class GenericConfigurationAccessBase<T> where T : class
    {
        public abstract bool Read(ref T configuration);

        public abstract bool Write(T configuration);
    }

    public class GenericConfigurationFile<T> : GenericConfigurationAccessBase<T> where T : class
    {
        private readonly string m_filePath;

        public GenericConfigurationFile(string filePath)
        {
            m_filePath = filePath;
        }

        public override bool Read(ref T configuration)
        {
            try
            {
                using (FileStream stream = File.OpenRead(m_filePath))
                {
                    configuration = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }

                return configuration != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override bool Write(T configuration)
        {
            try
            {
                using (FileStream stream = File.Create(m_filePath))
                {
                    new XmlSerializer(typeof(T)).Serialize(stream, configuration);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
