/*
 * Declares the game's turn and query states and the attack aspect choices.
 */
using UnityEngine;

public enum GAME_STATE {
    Movement, AttackAspectQuery, AttackAimQuery, DefenseQuery, AIMove, AiOutOfOrder, InMenu
}
public enum ASPECT : byte
{
    BLUNT, POINT, EDGE, BEST
}
