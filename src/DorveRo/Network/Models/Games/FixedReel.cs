using System;

namespace DorveRo.Network.Models.Games
{
    /// <summary>
    /// Wire shapes for fixed-reel payline weighting.
    /// </summary>
    public static class FixedReel
    {
        public class PLWAFormPaylineWinnings
        {
            /// <summary>
            /// Consists of a list of entries
            /// </summary>
            public PLWAEntry[] Entries { get; set; }

            public class PLWAEntry
            {
                /// <summary>
                /// PLW is an integer list taken as sent. AEs hold an M value with its RIS index
                /// list.
                /// </summary>
                public int[] PLW { get; set; }

                /// <summary>
                /// Consists of a list of auxiliary entries
                /// </summary>
                public AuxEntry[] AEs { get; set; }

                public class AuxEntry
                {
                    public Int32 M { get; set; }

                    public Int32[] RIS { get; set; }
                }
            }
        }
    }
}
