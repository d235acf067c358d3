/*
 * Runs once at Start to place and scale this object as a bar just outside one edge of the main
 * camera's orthographic view.
 */
using UnityEngine;

namespace Opencoding.Console.Demo
{
    internal class AttachToScreenEdge : MonoBehaviour
    {
        private enum Edge { LEFT, RIGHT, BOTTOM }

        [SerializeField]
        private Edge _edge;

        private void Start()
        {
            float thickness = 15f;
            float half = thickness / 2;

            //Attach this object to a screen edge
            Camera camera = Camera.main;
            float cameraHeight = camera.orthographicSize;
            // orthographicSize is half the view height, so the half-width is that times aspect;
            // for example, size 5 and aspect 1.6 give 8.
            float cameraWidth = cameraHeight * camera.aspect;
            switch (_edge)
            {
                case Edge.LEFT:
                    // For a unit-sized object, shifting by half the thickness puts its inner face
                    // on the view edge while it stretches the full view height.
                    transform.position = new Vector3(-cameraWidth - half, 0, 0);
                    transform.localScale = new Vector3(thickness, cameraHeight * 2f, 1);
                    break;
                case Edge.RIGHT:
                    transform.position = new Vector3(cameraWidth + half, 0, 0);
                    transform.localScale = new Vector3(thickness, cameraHeight * 2f, 1);
                    break;
                case Edge.BOTTOM:
                    transform.position = new Vector3(0, -cameraHeight - half, 0);
                    transform.localScale = new Vector3(cameraWidth * 2f, thickness, 1);
                    break;
            }
        }
    }
}
