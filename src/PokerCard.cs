using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One card on the table: its face or back (Image), the mark of a winning card (Border), the
/// card's ordinal value (-1 for none) and whether it has been turned face up.
/// </summary>
public class PokerCard : MonoBehaviour
{
    public Image Image;
    public Image Border;

    [HideInInspector]
    public int Value = -1;
    [HideInInspector]
    public bool IsFlip;
}
