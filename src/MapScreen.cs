using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Replaces the in-world screen's raycaster: a physics hit on this object's collider is mapped
/// through its texture coordinates onto the render texture and passed to the screen canvas's own
/// raycaster.
/// </summary>
public class MapScreen : GraphicRaycaster
{
    [SerializeField] private Camera screenCamera;
    [SerializeField] private GraphicRaycaster screenCaster;

    public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
    {
        if (Physics.Raycast(eventCamera.ScreenPointToRay(eventData.position), out RaycastHit hit) && hit.collider.transform == transform)
        {
            // textureCoord needs a MeshCollider; UVs 0–1 scaled to pixels, e.g. 0.5 on a 1024-wide
            // texture gives x 512.
            var position = new Vector3(hit.textureCoord.x, hit.textureCoord.y);
            position.x *= screenCamera.targetTexture.width;
            position.y *= screenCamera.targetTexture.height;
            // The screen canvas is raycast at texture pixels; screen pixels are put back for later
            // raycasters and the input module.
            Vector2 screenPosition = eventData.position;
            eventData.position = position;

            screenCaster.Raycast(eventData, resultAppendList);
            eventData.position = screenPosition;
        }
    }
}
