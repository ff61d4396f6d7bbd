/*
 * Shared settings: mute silences the win, lose and locked-tile sounds.
 */
using UnityEngine;

public class csOptions : MonoBehaviour
{
    public static csOptions _;

    public bool mute;
    public bool cheats = true;

    void Awake()
    {
        _ = this;
    }
}
