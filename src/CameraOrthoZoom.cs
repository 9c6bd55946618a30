/*
 * Sets the attached camera's orthographic size on request but ignores requests while the dungeon
 * UI is paused; the camera is cached in Awake.
 */
using UnityEngine;

namespace Creatures
{
	/// <summary>
	/// 던전씬에서 카메라 줌아웃 문제로 사용(아점업)
	/// </summary>
	public class CameraOrthoZoom : MonoBehaviour
	{
		void Awake()
		{
			_camera = GetComponent<Camera>();
		}

        public void OnUpdateOrthoSize(float orthoSize)
        {
            if (Creatures.GameHandler.dungeonUI.isPause)
            {
                return;
            }

            _camera.orthographicSize = orthoSize;
        }

		private Camera _camera;
	}
}
