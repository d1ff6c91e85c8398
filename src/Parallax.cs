/*
 * Tiles each background layer across the view, scrolls the camera at a steady rate, and shifts
 * each layer by a share of the camera's movement so farther layers seem slower. Every LateUpdate
 * wraps an end tile to the far side when the view passes an edge, then moves the layer.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
    public GameObject[] levels;
    private Camera mainCamera;
    private Vector2 screenBounds;
    public float choke;
    public float scrollSpeed;
    
    // Start is called before the first frame update
    void Start()
    {
        mainCamera = gameObject.GetComponent<Camera>();
        screenBounds = mainCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, mainCamera.transform.position.z));
        //creates child objects to go off screen
        foreach (GameObject obj in levels)
        {
            loadChildObjects(obj);
            
        }
        lastScreenPosition = transform.position;
    }

    void loadChildObjects(GameObject obj)
    {
        //calc amount of childs
        float objWidth = obj.GetComponent<SpriteRenderer>().bounds.size.x - choke;
        // With a view half-width of 10 and a tile width of 6, this gives ceil(20/6) = 4, and the
        // loop below makes 5 tiles, one more than that.
        int childsneeded = (int)Mathf.Ceil(screenBounds.x * 2 / objWidth);

        // Copies come from a clone made before any tile is parented, so no tile carries the others
        // under it; the layer's own renderer is removed afterward, leaving only the tiles visible.
        GameObject clone = Instantiate(obj);

        for (int i = 0; i <= childsneeded; i++)
        {
            GameObject c = Instantiate(clone);

            c.transform.SetParent(obj.transform);
            c.transform.position = new Vector3(objWidth * i, obj.transform.position.y, obj.transform.position.z);

            c.name = obj.name + i;
        }
        Destroy(clone);
        Destroy(obj.GetComponent<SpriteRenderer>());
    }

    void repositionChildObjects(GameObject obj)
    {
        Transform[] childs = obj.GetComponentsInChildren<Transform>();


        if (childs.Length > 1)
        {
            // Index 0 is the layer itself, so childs[1] and the last entry are the end tiles in
            // sibling order.
            GameObject FirstChild = childs[1].gameObject;
            GameObject LastChild = childs[childs.Length - 1].gameObject;

            float halfObjectWidth = LastChild.GetComponent<SpriteRenderer>().bounds.extents.x - choke / 2;

            if (transform.position.x + screenBounds.x > LastChild.transform.position.x + halfObjectWidth)
            {
                FirstChild.transform.SetAsLastSibling();
                FirstChild.transform.position = new Vector3(LastChild.transform.position.x + halfObjectWidth * 2, LastChild.transform.position.y, LastChild.transform.position.z);
            }
            else if (transform.position.x - screenBounds.x < FirstChild.transform.position.x - halfObjectWidth)
            {
                LastChild.transform.SetAsFirstSibling();
                LastChild.transform.position = new Vector3(FirstChild.transform.position.x - halfObjectWidth * 2, FirstChild.transform.position.y, FirstChild.transform.position.z);
            }
        }
    }

    void Update()
    {
        Vector3 velocity = Vector3.zero;
        Vector3 desiredposition = transform.position + new Vector3(scrollSpeed, 0, 0);
        Vector3 smoothpos = Vector3.SmoothDamp(transform.position, desiredposition, ref velocity, .1f);

        transform.position = smoothpos;
    }

    private Vector3 lastScreenPosition;
    void LateUpdate()
    {
        
        foreach (GameObject obj in levels)
        {
            repositionChildObjects(obj);
            // A layer at the camera's z gets 0, and a farther one nears 1: with the camera at z
            // -10 and the layer at z 40, this is 1 - 0.25 = 0.75, so the layer follows three
            // quarters of the camera's motion.
            float parallaxSpeed = 1 - Mathf.Clamp01(Mathf.Abs(transform.position.z / obj.transform.position.z));

            float distanceMoved = transform.position.x - lastScreenPosition.x;

            obj.transform.Translate(Vector3.right * distanceMoved * parallaxSpeed);
        }

        lastScreenPosition = transform.position;
    }
}
