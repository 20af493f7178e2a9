/*
 * Settings shared by the whole process, kept in static fields. The defaults are English, sound off
 * and new look off, alongside string key constants. aVersion starts as a default-constructed
 * VersionCode, and instances of this class hold no state.
 */
namespace FrameWork
{
    public class Settings
    {
        public const string SETTINGS_LANGUAGE   = "Language";
        public const string SETTINGS_SOUNDS     = "Sound";
        public const string SETTINGS_NEWLOOK    = "NewLook";

        public static string strLanguage  = "English";
        public static bool   Sound        = false;
        public static bool   NewLook      = false;
        public static VersionCode aVersion = new VersionCode (); 

        public Settings()
        {
        }
    }
}
