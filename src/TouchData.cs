using UnityEngine;

/// <summary>
/// One finger's slot in BelviriaMainController: where the touch started (world space) and is now
/// (screen space), and which drag it is driving. Belviria2048Manager has its own nested TouchData.
/// </summary>
public class TouchData {
	public Vector3 startTouchPos;
	public Vector3 curTouchPos;
	public bool IsDraggingDraggedBuilding;
	public bool IsDraggingCamera;
	public bool IsCheckDraggingCamera;
}
