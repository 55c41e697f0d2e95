/*
 * Holds one line between two squares. Init assigns the two textures to the two materials, adds a
 * LineRenderer, draws it and records the endpoints. UpdatePoints copies both squares' world X and
 * Y into points for the intersection tests. Render uses materials[1] when crossed and materials[0]
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class Connection : MonoBehaviour
{

    public int id;
    public bool crossed;
    public Square object1, object2;
    public LineRenderer line;
    public Material[] materials;
    public Texture[] textures;
    public Vector2[] points;

    public void Init()
    {
        materials[0].mainTexture = textures[0];
        materials[1].mainTexture = textures[1];
        CreateLine();
        Render();
        UpdatePoints();
    }

    public void UpdatePoints()
    {
        // A new two-element array is allocated on each call.
        points = new Vector2[2];
        points[0] = new Vector2(object1.transform.position.x, object1.transform.position.y);
        points[1] = new Vector2(object2.transform.position.x, object2.transform.position.y);
    }

    public void SetState(bool isCrossed)
    {
        crossed = isCrossed;
    }

    public void Render()
    {
        line.material = crossed ? materials[1] : materials[0];
        // Both ends are pushed 0.005 along Z, off the squares' own positions.
        line.SetPosition(0, object1.transform.position + new Vector3(0, 0, 0.005f));
        line.SetPosition(1, object2.transform.position + new Vector3(0, 0, 0.005f));
    }

    private void CreateLine()
    {
        line = gameObject.AddComponent<LineRenderer>();
        line.positionCount = 2;
        line.startWidth = 0.0025f;
        line.endWidth = 0.0025f;
        line.useWorldSpace = true;
        line.sortingOrder = 222;
        line.sortingLayerName = "Default";
    }
}
