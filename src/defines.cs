using UnityEngine;

//this Asset stores name of enums for attacks, damage, aiming
public enum ROLL_RESULTS : byte{
    CF, MF, MS, CS
}
/// <summary>
/// G5A = 23, K4 = 16 and NO = 24 are set by hand. The entries after K4 continue from 17 to 22,
/// which keeps all values distinct.
/// </summary>
public enum INJ : byte
{
    M1, M1S, M1F, S2, S2F, S2S, S3, S3F, S3S, G4, G4F,
    G4S, G4AF, G4AS, G5AF, G5AS, G5A = 23, K4 = 16, K4S,
    K4AF, K4AS, K4F, K5, K5A, NO = 24
}
/// <summary>
/// The rotation code depends on adjacent values being 45 degrees apart.
/// </summary>
public enum DIRECTION : byte {
    West, SouthWest, South, SouthEast, East, NorthEast, North, NorthWest
}
public enum CONSUMABLE_EFFECT
{
    HEAL, RESTORE_STAMINA, STR_INC, DEX_INC, STA_INC, END_INC
}
public enum STRIKE_LOC : byte {
    SKULL, FACE, NECK, SHOULDER, UPPER_ARM, ELBOW, FOREARM, HAND, THORAX,
    ABDOMEN, GROIN, HIP, THIGH, KNEE, CALF, FOOT, EVERYTHING
}
