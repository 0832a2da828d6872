using UnityEngine;

public class UiCircleMenu : MonoBehaviour
{
    [SerializeField]
    private float radius = 100;

    // Lays the children out evenly on the circle, the first one at the top.
    public void CalculateButtons ()
    {
        int count = transform.childCount;
        for (int i = 0; i < count; i++) {
            float angle = 2 * Mathf.PI * i / count;
            transform.GetChild (i).localPosition = new Vector3 (Mathf.Sin (angle) * radius, Mathf.Cos (angle) * radius, 0);
        }
    }
}
