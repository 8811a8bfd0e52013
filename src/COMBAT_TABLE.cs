/*
 * Holds static lookup tables for combat, plus DEFENSETYPE, whose four values share names with the
 * four defense tables. DODGE, COUNTERSTRIKE and BLOCK are 4x4 grids of TR outcomes and IGNORE is a
 * single four-entry row. The three aim arrays hold numbers and IMPACT_TABLE holds injury codes.
 * The class only declares these tables and reads none of them itself.
 */
using UnityEngine;

public enum DEFENSETYPE : byte{
    DODGE, COUNTERSTRIKE, BLOCK, IGNORE
}

class COMBAT_TABLE
{
    public static TR[,] DODGE = new TR[,] {
        { TR.BS, TR.AF, TR.DTA, TR.DTA },
        { TR.DS, TR.M , TR.M  , TR.DTA },
        { TR.A2, TR.A1, TR.M  , TR.M   },
        { TR.A3, TR.A2, TR.A1 , TR.M   }
    };
    public static TR[,] COUNTERSTRIKE = new TR[,] {
        { TR.BF, TR.AF, TR.D2  , TR.D3  },
        { TR.DF, TR.Block, TR.D1  , TR.D2  },
        { TR.A3, TR.A2, TR.BS1, TR.D1  },
        { TR.A4, TR.A3, TR.A1 , TR.BS2 }
    };
    public static TR[,] BLOCK = new TR[,] {
        { TR.BF, TR.AF, TR.DTA  , TR.DTA  },
        { TR.DF, TR.Block , TR.DTA  , TR.DTA  },
        { TR.A2, TR.A1, TR.Block, TR.DTA  },
        { TR.A3, TR.A2, TR.A1 , TR.Block }
    };
    public static TR[] IGNORE = new TR[] { TR.DTA, TR.A1, TR.A3, TR.A4 };

    /// <summary>
    /// Each aim array is non-decreasing and ends at 100; HIGHAIM has 10 entries, the other two have
    /// 16, and LOWAIM begins with six zeros.
    /// </summary>
    public static byte[] HIGHAIM = new byte[] {
        15, 30, 45, 57, 69, 73, 81, 85, 95, 100
    };
    public static byte[] MIDAIM = new byte[] {
        5, 10, 15, 27, 33 ,35, 39, 43, 60, 70,
        74, 80, 88, 90, 96, 100
    };
    public static byte[] LOWAIM = new byte[] {
        0, 0, 0, 0 ,0 ,0, 6, 12, 19, 29,
        35, 49, 70, 78, 92, 100
    };
    /// <summary>
    /// Sixteen rows of five INJ values each, as many rows as STRIKE_LOC has entries before
    /// EVERYTHING.
    /// </summary>
    public static INJ[,] IMPACT_TABLE = new INJ[,] {
        { INJ.M1, INJ.S2, INJ.S3, INJ.K4,   INJ.K5 },
        { INJ.M1, INJ.S2, INJ.S3, INJ.G4,   INJ.K5 },
        { INJ.M1, INJ.S2, INJ.S3, INJ.K4,   INJ.K5A },
        { INJ.M1F,INJ.S2F,INJ.S3F,INJ.G4F,  INJ.K4F },
        { INJ.M1F,INJ.M1F,INJ.S2F,INJ.S3F,  INJ.G5AF },
        { INJ.M1F,INJ.S2F,INJ.S3F,INJ.G4F,  INJ.G4AF},
        { INJ.M1F,INJ.M1F,INJ.S2F,INJ.S3F,  INJ.G4AF},
        { INJ.M1F,INJ.S2F,INJ.S3F,INJ.G4F,  INJ.G5AF },
        { INJ.M1, INJ.S2, INJ.S3, INJ.G4,   INJ.K5 },
        { INJ.M1, INJ.S2, INJ.S3, INJ.K4,   INJ.K5 },
        { INJ.M1, INJ.S2, INJ.S3, INJ.G4,   INJ.G5A },
        { INJ.M1S,INJ.S2S,INJ.S3S,INJ.G4S,  INJ.K4S },
        { INJ.M1S,INJ.S2S,INJ.S3S,INJ.G4S,  INJ.K4AS },
        { INJ.M1S,INJ.S2S,INJ.S3S,INJ.G4S,  INJ.G5AS},
        { INJ.M1S,INJ.S2S,INJ.S3S,INJ.G4S,  INJ.G4AS},
        { INJ.M1S,INJ.S2S,INJ.S3S,INJ.G4S,  INJ.G4AS}
    };
}
