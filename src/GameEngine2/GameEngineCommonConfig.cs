namespace GameEngine2
{
    public class GameEngineCommonConfig
    {
        public static string BUNDLE_DATA_DRIVEN_CONFIGS
        {
            get
            {
                return "definitions";
            }
        }

        /// <summary>
        /// Version1 is the zero value. It is what unparsed entries hold and the fallback in
        /// getVersionByGameName.
        /// </summary>
        public enum GameEngineVersion
        {
            Version1,
            Version2,
            UNITY_RHYTHM     // Games on the rhythm engine (no metadata round trip on recovery).
        };
    }
}
