/*
 * Builds a prize wheel from child objects: generate shuffles prizes, adds one radially filled
 * slice per prize using circles in turn (so circles needs three sprites once there are three or
 * more prizes), then one rotated label per prize. spinTo rotates the wheel to a prize using
 * degree, which generate sets, so generate has to run first.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class Wheel : MonoBehaviour
{

    public Sprite[] circles;
    public GameObject wheelText;
    public string[] prizes;
    public float degree;
    public int selected;
    void Update()
    {

    }
    public void clear()
    {
        int childs = transform.childCount;
        for (int i = 0; i < childs; i++)
        {
            GameObject.Destroy(transform.GetChild(i).gameObject);
        }
    }
    public void generate()
    {
        clear();
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        int prizesLength = prizes.Length;
        prizes = Utils.RandomizeArray(prizes);
        for (int i = 0; i < prizesLength; i++)
        {
            int m = i % 3;
            degree = 360f / prizesLength;

            GameObject go = new GameObject();
            Image im = go.AddComponent<Image>();
            im.sprite = circles[m];
            go.transform.SetParent(this.gameObject.transform);
            go.transform.localPosition = new Vector2(0, 0);
            go.GetComponent<RectTransform>().sizeDelta = GetComponent<RectTransform>().sizeDelta;
            go.transform.localScale = new Vector2(1, 1);
            im.type = Image.Type.Filled;
            im.fillMethod = Image.FillMethod.Radial360;
            // Each slice fills 1/n of the circle and is turned by degree*i, e.g. 4 prizes give
            // quarter slices at 0, 90, 180 and 270 degrees.
            im.fillAmount = 1 / (float)prizesLength;

            go.transform.rotation = Quaternion.Euler(new Vector3(0, 0, degree * i));

        }

        for (int i = 0; i < prizesLength; i++)
        {
            float d = 360f / prizesLength;
            GameObject go = Instantiate(wheelText, new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, d * i)));
            go.transform.SetParent(this.gameObject.transform);
            go.transform.localPosition = new Vector2(0, 0);
            go.transform.localScale = new Vector2(1, 1);
            go.GetComponent<Text>().text = prizes[i] + "K";
        }


    }


    public void spinTo(int number)
    {

        for (int i = 0; i < prizes.Length; i++)
        {
            if (number.ToString() == prizes[i])
            {
                // Index i maps to prizes.Length - i, e.g. the third of five prizes (i = 2) gives 3
                // * 72 = 216 degrees, bringing its label at 144 degrees round to 360. The last
                // match wins, and with no match selected keeps its old value.
                selected = prizes.Length - i;
            }


        }

        transform.rotation = Quaternion.Euler(new Vector3(0, 0, degree * selected));
    }
}
