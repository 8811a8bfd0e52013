/*
 * Declares an empty internal class with no members.
 */
using UnityEngine;

class f {
}
