/*
 * Holds inspector references to the board image, the four piece images and the board object, for
 * other code to read.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoardAssets : MonoBehaviour
{
    public Image board;

    public Image pul_dark;
    public Image pul_light;
    public Image pul_yan_dark;
    public Image pul_yan_light;
    public GameObject boardObject;

    public Image icon;
}
