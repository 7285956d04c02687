/*
 * Inspector-only holder of sprites, a text colour and a board object, with no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class DorvitecStoreBoardItem : MonoBehaviour
{
    public Sprite icon, white, black, whiteYan, blackYan;
    public Color color_text;
    public GameObject boardObject;
}
