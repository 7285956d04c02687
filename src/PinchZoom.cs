using UnityEngine;

public class PinchZoom : MonoBehaviour {
    Vector2 pos;
    public float perspectiveZoomSpeed = 0.5f;
    public float orthoZoomSpeed = 0.5f;        // The rate of change of the scale per pinch distance.

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Debug.Log(Input.mousePosition.x + " : " + Input.mousePosition.y);
            Debug.Log(transform.position.x + " : " + transform.position.y);
        }
        // Pointer offset from the object's world position, reused below as the new or shifted
        // local position.
        pos = new Vector2(Input.mousePosition.x - transform.position.x, Input.mousePosition.y - transform.position.y);
        RectTransform trans = GetComponent<RectTransform>();
        if (Input.GetAxis("Mouse ScrollWheel") > 0) // zoom in  
        {
            // Scale steps by 0.1 per wheel notch. y follows x so the shape stays uniform, and
            // there is no lower bound, so zooming out can reach zero or negative scale.
            trans.localScale = new Vector3(trans.localScale.x + 0.1f, trans.localScale.x + 0.1f, 1);
            transform.localPosition = new Vector2(pos.x, pos.y);
        }
        if (Input.GetAxis("Mouse ScrollWheel") < 0) // zoom out     
        {
            trans.localScale = new Vector3(trans.localScale.x - 0.1f, trans.localScale.x - 0.1f, 1);
            transform.localPosition = new Vector2(transform.localPosition.x - pos.x, transform.localPosition.y - pos.y);
        }

        // If there are two touches on the device...
        if (Input.touchCount == 2)
        {
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = touchDeltaMag - prevTouchDeltaMag;
            Debug.Log(deltaMagnitudeDiff + " / " + (deltaMagnitudeDiff * orthoZoomSpeed));
            // Change the scale in proportion to the change in distance between the touches: spreading
            // them zooms in, pinching them zooms out, and the scale stays above zero.
            float scale = GetComponent<RectTransform>().localScale.x * (1 + deltaMagnitudeDiff / Mathf.Max(prevTouchDeltaMag, 1f) * orthoZoomSpeed);
            GetComponent<RectTransform>().localScale = new Vector3(scale, scale, 1);
        }
    }
}
