using UnityEngine;

/// <summary>
/// Logs the curve value at Time every frame, so editing Time in the inspector shows how EXCurve
/// maps it.
/// </summary>
public class AnimationCurves : MonoBehaviour
{
    public AnimationCurve EXCurve;
    public float Time;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Debug.Log(EXCurve.Evaluate(Time));
    }
}
