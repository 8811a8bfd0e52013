/*
 * Defines TR outcome codes and dice helpers over UnityEngine.Random: percentage checks, d100 and
 * d6 rolls, and a d100 table roll graded into four results.
 */
using UnityEngine;

public enum TR : byte
{
    M, A1, A2, A3, A4, D1, D2, D3, BS1, BS2, AF, DF, BF, AS, DS, BS, Block, DTA, Wild, M1, M2, M3
}

[System.Serializable]
public class Chance {
    public float chance;
	
    public bool Try(){
        return (chance/100.0f >= (Random.value));
    }

    public static bool Try(float c) {
        return (c / 100.0f >= (Random.value));
    }
    public static int rolld100(int offset = 0){
        // Range with int arguments excludes the maximum, so this yields 1 to 100 plus offset.
        return (Random.Range(1,101) + offset);
    }
    public static int rolld6(int offset = 0){
        return (Random.Range(1,7) + offset);
    }

    public static ROLL_RESULTS rollOnTable(int targetNumber, int useResult=-1)
    {
        ROLL_RESULTS result;
        var temp = rolld100();
        if (useResult != -1)
            temp = useResult;
        // A roll below the target succeeds, and a multiple of 5 makes it critical: with target 60,
        // a roll of 45 gives CS, 47 gives MS, 60 gives CF and 61 gives MF.
        if (temp < targetNumber)
        {
            result = ROLL_RESULTS.MS;
            if (temp % 5 == 0)
                result = ROLL_RESULTS.CS;
        }
        else
        {
            result = ROLL_RESULTS.MF;
            if (temp % 5 == 0)
                result = ROLL_RESULTS.CF;
        }
        return result;
    }
}
