using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Invokes m_MyEvent on the frame any key or mouse button goes down.
/// </summary>
public class Ping : MonoBehaviour
{
    public UnityEvent m_MyEvent;
    // Start is called before the first frame update
    void Start()
    {
        // Ensures Invoke has a target when the field was never set in the inspector.
        if(m_MyEvent == null)
        {
            m_MyEvent = new UnityEvent();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.anyKeyDown)
        {
            if (m_MyEvent != null)
            {
                m_MyEvent.Invoke();
            }
        }
    }
}
