/*
 * Marks a trigger edge; the dictionary trigger wraps the scroll left or right according to these
 * flags.
 */
using UnityEngine;

public class swipeLoop : MonoBehaviour
{
    public bool esquerda;
    public bool direita;
}
