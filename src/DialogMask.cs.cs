/*
 * Builds a four-sided mask around a rectangular cutout that matches this object's bounds, shrunk
 * by the insets, so that only the cutout is left uncovered. The coroutine first measures the
 * bounds and the scaled screen size. It then loads the mask prefab from an asset bundle and does
 * all layout inside the load callback, so the mask exists only once that callback has run. The
 * created mask is kept in a field and destroyed together with this component.
 */
using System.Collections;
using UnityEngine;

public class DialogMask : MonoBehaviour {
	/// <summary>
	/// The mask is parented to an anchor rather than to this object, except in GAMEOBJECT mode
	/// where it is moved here at the end, so OnDestroy has to remove it explicitly.
	/// </summary>
	private GameObject maskGO; // This is the instantiated GameObject that has the scripts that controlls the colliders for the Mask
	/// <summary>
	/// The insets shrink the cutout inward from each edge, and coCreate overwrites all four with
	/// its arguments.
	/// </summary>
	public float insetLeft  = 0f;
	public float insetRight = 0f;
	public float insetTop   = 0f;
	public float insetBottom= 0f;
	public AnchorType anchorType = AnchorType.DIALOG;

	/// <summary>
	/// Chooses the anchor that the mask is parented under. GAMEOBJECT lays the mask out under the
	/// dialog anchor and then moves it under this object.
	/// </summary>
	public enum AnchorType {
		DIALOG = 0,
		ALERT = 1,
		GAMEOBJECT = 2
	} // enum AnchorType

	public IEnumerator coCreate(AnchorType anchorType, float insetLeft, float insetRight, float insetTop, float insetBottom, Vector3 offset=default(Vector3), System.Action<GameObject> loadedCallback=null) {
		this.anchorType = anchorType;
		this.insetLeft = insetLeft;
		this.insetRight = insetRight;
		this.insetTop = insetTop;
		this.insetBottom = insetBottom;

		Vector3 worldPos = transform.TransformDirection(transform.position);
		Vector2 scaledResolution  = CameraUtils.GetScaledResolution();
		Vector3 maskGOExtents = GameObjectUtils.GetGameObjectBounds(gameObject).extents;

		// Extents are half-sizes, so each cutout size is twice the inset-reduced extent. For
		// extents (300, 200) and zero insets the cutout is 600 by 400.
		float maskCutoutWidth   = (maskGOExtents.x - insetLeft - insetRight) * 2;
		float maskCutoutHeight  = (maskGOExtents.y - insetTop - insetBottom) * 2;
		
		// These values measure how far the object, plus the offset, sits from the screen centre,
		// doubled to match the doubled size values. The panel positions halve them again.
		float maskCutoutOffsetX = (worldPos.x + offset.x - scaledResolution.x/2f) * 2f;
		float maskCutoutOffsetY = (worldPos.y + offset.y - scaledResolution.y/2f) * 2f;

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "Prefabs/Dialogs/DialogMask", (maskPrefab) => {
			maskGO = Instantiate(maskPrefab) as GameObject;
			Transform maskGOTransform = maskGO.transform;

			switch (anchorType) {
				case AnchorType.DIALOG:
					maskGOTransform.parent = ViewManager.GetInstance().GetDialogAnchor().transform;
					break;
				
				case AnchorType.ALERT:
					maskGOTransform.parent = ViewManager.GetInstance().GetAlertAnchor().transform;
					break;

				case AnchorType.GAMEOBJECT:
					maskGOTransform.parent = ViewManager.GetInstance().GetDialogAnchor().transform;
					break;
			}
			
			maskGOTransform.localPosition = new Vector3(0, 0, maskGOTransform.localPosition.z + -25); //Set the z position back 25 units so that the collider with be between the dialog anchor the the dialog
			maskGOTransform.localScale = Vector3.one;

			// A missing panel is logged and skipped, and the remaining panels are still laid out.
			Transform topMask    = maskGOTransform.Find("TopMask");
			Transform bottomMask = maskGOTransform.Find("BottomMask");
			Transform leftMask   = maskGOTransform.Find("LeftMask");
			Transform rightMask  = maskGOTransform.Find("RightMask");
			
			if (topMask == null) {
				PSLog.LogError(this, "TopMask for CameraMask Component on GameObject[" + gameObject.name + "] is missing!");
			} else {
				// Each panel is scaled to twice the scaled resolution. With a resolution of 1024
				// by 768, a 400-high cutout and a zero Y offset, the top panel sits at y = 200 +
				// 1536 = 1736.
				topMask.localScale    = new Vector3(scaledResolution.x * 2, scaledResolution.y * 2, topMask.localScale.z);
				topMask.localPosition = new Vector3(
					0,
					((maskCutoutHeight + maskCutoutOffsetY)/2f) + topMask.localScale.y,
					topMask.localPosition.z
				);
			}
			
			if (bottomMask == null) {
				PSLog.LogError(this, "BottomMask for CameraMask Component on GameObject[" + gameObject.name + "] is missing!");
			} else {
				bottomMask.localScale = new Vector3(scaledResolution.x * 2, scaledResolution.y * 2, bottomMask.localScale.z);
				bottomMask.localPosition = new Vector3(
					0,
					-((maskCutoutHeight - maskCutoutOffsetY)/2f) - bottomMask.localScale.y,
					bottomMask.localPosition.z
				);
			}

			if (leftMask == null) {
				PSLog.LogError(this, "LeftMask for CameraMask Component on GameObject[" + gameObject.name + "] is missing!");
			} else {
				leftMask.localScale    = new Vector3(scaledResolution.x * 2, scaledResolution.y * 2, leftMask.localScale.z);
				// The side panels are centred vertically on the cutout (offsetY / 2) and pushed
				// out horizontally by half the cutout width plus their own X scale.
				leftMask.localPosition = new Vector3(
					-((maskCutoutWidth - maskCutoutOffsetX)/2f) - leftMask.localScale.x,
					maskCutoutOffsetY/2f,
					leftMask.localPosition.z
				);
			}

			if (rightMask == null) {
				PSLog.LogError(this, "RightMask for CameraMask Component on GameObject[" + gameObject.name + "] is missing!");
			} else {
				rightMask.localScale    = new Vector3(scaledResolution.x * 2, scaledResolution.y * 2, rightMask.localScale.z);
				rightMask.localPosition = new Vector3(
					((maskCutoutWidth + maskCutoutOffsetX)/2f) + rightMask.localScale.x,
					maskCutoutOffsetY/2f,
					rightMask.localPosition.z
				);
			}

			// Reparenting happens only after layout, and Unity's parent setter keeps the world
			// placement that was computed relative to the dialog anchor.
			if (anchorType == AnchorType.GAMEOBJECT) {
				maskGOTransform.parent = gameObject.transform;
			}
			
			// The callback receives the mask only after it has been laid out and parented.
			if (loadedCallback != null) {
				loadedCallback(maskGO);
			}
		}, false, false, false, true);
	} // IEnumerator

	/// <summary>
	/// Destroys the mask instance along with this component. Resetting the field to null prevents a
	/// second Destroy.
	/// </summary>
	private void OnDestroy() {
		if (maskGO != null) {
			Destroy(maskGO);
			maskGO = null;
		}
	} // OnDestroy
} // DialogMask
