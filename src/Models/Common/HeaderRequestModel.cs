/*
 * Device and client details stored under lowercase property names. Any name-based serializer emits
 * exactly these lowercase keys, so renaming a property changes its key.
 */
namespace Assets.Scripts.Models.Common
{
    public class HeaderRequestModel
    {
        public string ostype { get; set; }

        public string version { get; set; }

        public string model { get; set; }

        public string deviceid { get; set; }

        public string languageType { get; set; }
        public string name { set; get; }
    }
}
