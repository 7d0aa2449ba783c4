using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace MainDialog
{
    /// <summary>
    /// The stored settings of the slideshow and the animated covers, kept as JSON in a file.
    /// </summary>
    [DataContract]
    public class SettingManager
    {
        [DataMember]
        public bool AutoPlay;
        [DataMember]
        public int AutoPlaySec;
        [DataMember]
        public int AnimatedSecond;
        [DataMember]
        public bool OpenLidAnimated;
        [DataMember]
        public string AnimatedPath;
        [DataMember(Name = "AnimatedPathList")]
        private List<string> _animatedPathList;

        /// <summary>
        /// Never null; SettingDialog clears and refills this same list.
        /// </summary>
        public List<string> AnimatedPathList
        {
            get { return _animatedPathList ?? (_animatedPathList = new List<string>()); }
        }

        /// <summary>
        /// A missing file gives the defaults.
        /// </summary>
        public static SettingManager Load(string path)
        {
            if (!File.Exists(path))
                return new SettingManager();
            using (FileStream stream = File.OpenRead(path))
            {
                return (SettingManager)new DataContractJsonSerializer(typeof(SettingManager)).ReadObject(stream);
            }
        }

        public void Save(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
            {
                new DataContractJsonSerializer(typeof(SettingManager)).WriteObject(stream, this);
            }
        }
    }
}
