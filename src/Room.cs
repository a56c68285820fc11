using UnityEngine;

/// <summary>
/// Each room cell places one wall or door wall on each of its four sides and, for end and side
/// rooms, one piece of content; everything spawned is parented to the generator.
/// </summary>
public class Room : MonoBehaviour
{
    public enum RoomType
    {
        basic,
        starter,
        end,
        side
    };

    RoomType roomType = RoomType.basic;

    [SerializeField]
    private GameObject sideRoomPricePrefab, EndBlockPrefab, Wall, DoorWall;
    [HideInInspector]
    public Generator generator;
    [SerializeField]
    private LayerMask DoorMarkerLayer;

    /// <summary>
    /// A door marker sitting exactly on a side's midpoint turns that side into a door wall; the
    /// probe radius of 0.01 means the marker must be placed on that point.
    /// </summary>
    public void generateWalls()
    {
        // The probe sits half a cell out, so with a grid of 10 by 8 the right side is checked at x
        // + 5 and the forward side at z + 4.
        Collider[] col = Physics.OverlapSphere(transform.position + multiplyVectorByGridSize(Vector3.right) * 0.5f, 0.01f, DoorMarkerLayer);
        if (col.Length > 0)
        {//if there is a doorwall where the wall would be it spawns a doorwall instead of a wall
            // Walls go at 0.499 of the cell rather than 0.5, just inside the boundary, so two
            // neighbouring rooms place their walls a hair apart.
            GameObject t = Instantiate(DoorWall, transform.position + multiplyVectorByGridSize(Vector3.right) * 0.499f, Quaternion.Euler(0f, 90f, 0f));
            t.transform.parent = generator.transform;
        }
        else
        {//if there isn't a door wall
            GameObject t = Instantiate(Wall, transform.position + multiplyVectorByGridSize(Vector3.right) * 0.499f, Quaternion.Euler(0f, 90f, 0f));
            t.transform.parent = generator.transform;
        }

        col = Physics.OverlapSphere(transform.position + multiplyVectorByGridSize(Vector3.left) * 0.5f, 0.01f, DoorMarkerLayer);
        if (col.Length > 0)
        {//if there is a doorwall where the wall would be it spawns a doorwall instead of a wall
            GameObject t = Instantiate(DoorWall, transform.position + multiplyVectorByGridSize(Vector3.left) * 0.499f, Quaternion.Euler(0f, 270f, 0f));
            t.transform.parent = generator.transform;
        }
        else
        {//if there isn't a door wall
            GameObject t = Instantiate(Wall, transform.position + multiplyVectorByGridSize(Vector3.left) * 0.499f, Quaternion.Euler(0f, 270f, 0f));
            t.transform.parent = generator.transform;
        }

        col = Physics.OverlapSphere(transform.position + multiplyVectorByGridSize(Vector3.forward) * 0.5f, 0.01f, DoorMarkerLayer);
        if (col.Length > 0)
        {//if there is a doorwall where the wall would be it spawns a doorwall instead of a wall
            GameObject t = Instantiate(DoorWall, transform.position + multiplyVectorByGridSize(Vector3.forward) * 0.499f, Quaternion.Euler(0f, 0f, 0f));
            t.transform.parent = generator.transform;
        }
        else
        {//if there isn't a door wall
            GameObject t = Instantiate(Wall, transform.position + multiplyVectorByGridSize(Vector3.forward) * 0.499f, Quaternion.Euler(0f, 0f, 0f));
            t.transform.parent = generator.transform;
        }

        // The back side probes and places at the full 0.5, unlike the other three sides.
        col = Physics.OverlapSphere(transform.position + multiplyVectorByGridSize(Vector3.back) * 0.5f, 0.01f, DoorMarkerLayer);
        if (col.Length > 0)
        {//if there is a doorwall where the wall would be it spawns a doorwall instead of a wall
            GameObject t = Instantiate(DoorWall, transform.position + multiplyVectorByGridSize(Vector3.back) * 0.5f, Quaternion.Euler(0f, 180f, 0f));
            t.transform.parent = generator.transform;
        }
        else
        {//if there isn't a door wall
            GameObject t = Instantiate(Wall, transform.position + multiplyVectorByGridSize(Vector3.back) * 0.5f, Quaternion.Euler(0f, 180f, 0f));
            t.transform.parent = generator.transform;
        }

    }

    /// <summary>
    /// Basic and starter rooms spawn nothing; the type must be set through SetRoomType before this
    /// runs.
    /// </summary>
    public void generateContent()
    {
        switch (roomType)
        {
            case RoomType.basic:
                break;
            case RoomType.end:
                {
                    GameObject t = Instantiate(EndBlockPrefab, transform.position, Quaternion.identity);
                    t.transform.parent = generator.transform;
                    break;
                }
            case RoomType.side:
                {
                    GameObject t = Instantiate(sideRoomPricePrefab, transform.position, Quaternion.identity);
                    t.transform.parent = generator.transform;
                    break;
                }
        }
    }

    /// <summary>
    /// The grid's y component scales world z, so a grid of (10, 8) turns Vector3.forward into (0,
    /// 0, 8); generator must already be assigned.
    /// </summary>
    Vector3 multiplyVectorByGridSize(Vector3 input)
    {
        input.x *= generator.GetRoomGridSize().x;
        input.z *= generator.GetRoomGridSize().y;
        return input;
    }

    public void SetRoomType(RoomType t)
    {
        roomType = t;
    }
}
