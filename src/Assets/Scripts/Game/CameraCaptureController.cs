/*
 * Renders a dedicated, normally hidden capture camera to an offscreen texture and returns the PNG
 * bytes to a caller, saving it as a per-car file when a car name is available. The camera and
 * capture component are found by tag once the application-start event fires. TakeCapture shows a
 * full-screen overlay first and starts the capture coroutine from the overlay's callback. The
 * coroutine hides the overlay again when it finishes. Two private helpers blend and rescale
 * textures.
 */
using System;
using UnityEngine;
using System.Collections;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.Components;

namespace Assets.Scripts.Game
{
    public class CameraCaptureController : MonoBehaviour
    {
		CaptureAndSave captureAndSave;
		Camera captureCamera;
		void Awake()
		{
			GameController.instance.OnStartApplication += AfterSceneLoad;
		}
		/// <summary>
		/// TakeTemporaryScreenshot relies on captureCamera being set here; the camera is found only
		/// if a CaptureCamera-tagged object exists, and it is then kept inactive until a capture.
		/// </summary>
		void AfterSceneLoad()
		{
			GameObject obj = GameObject.FindGameObjectWithTag ("CaptureAndSave");
			captureAndSave = obj.GetComponent<CaptureAndSave>();
			GameObject cam = GameObject.FindGameObjectWithTag ("CaptureCamera");
			if (cam != null) {
				captureCamera = cam.GetComponent<Camera> ();
				captureCamera.gameObject.SetActive (false);
			}
		}

		#region TakeCapture
		public void TakeCapture(Action<byte[]> binaryData = null)
		{
			FlexScreen.Instance.Show(() => {
				StartCoroutine(TakeTemporaryScreenshot(binaryData));
			});
		}

		public IEnumerator TakeTemporaryScreenshot(Action<byte[]> binaryData = null)
		{
			Debug.LogError ("enable capture camera");
			captureCamera.gameObject.SetActive (true);
			// Waits through two end-of-frame points after enabling the camera before reading its
			// pixel size and rendering.
			yield return new WaitForEndOfFrame ();
			yield return new WaitForEndOfFrame ();
			int width = captureCamera.pixelWidth;
			int height = captureCamera.pixelHeight;

			RenderTexture rt = new RenderTexture(width, height, 24);

			captureCamera.targetTexture = rt;
			Texture2D screenShot = new Texture2D(width, height,
				TextureFormat.ARGB32, false);

			captureCamera.Render();

			RenderTexture.active = rt;
			screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			// Resets both render targets to null so later rendering goes back to the screen, then
			// frees the temporary texture.
			captureCamera.targetTexture = null;
			RenderTexture.active = null; 
			Destroy(rt);

			// The relative path resolves against the process working directory and is created on
			// demand.
			string path = System.IO.Path.Combine("Screenshots", "cars");


			if (!System.IO.Directory.Exists(path))           
				System.IO.Directory.CreateDirectory(path);

			string carName = GameController.CarCraftController.GetCarNameFromCapture();
			// With a null or empty car name no file is written, but the callback below still
			// receives the image.
			if (!string.IsNullOrEmpty(carName))
			{
				string filename = path +"/"+ carName+".png";
				// An existing file for the same car is deleted and then replaced.
				if (System.IO.File.Exists(filename))
				{
					System.IO.File.Delete(filename);
				}
				System.IO.BinaryWriter bw = new System.IO.BinaryWriter(new System.IO.FileStream(filename, System.IO.FileMode.Create));
				bw.Write(screenShot.EncodeToPNG());
				bw.Close();
			}

			if(binaryData != null)
			{
				// The callback receives its own PNG encoding, separate from the bytes written to
				// disk.
				binaryData.Invoke(screenShot.EncodeToPNG());
			}

			Destroy(screenShot);
			captureCamera.gameObject.SetActive (false);
			Debug.LogError ("disable capture camera");
			FlexScreen.Instance.Hide();
		}


		/// <summary>
		/// Copies the background into newTexture, which must have the same pixel count, then draws
		/// drawTexture centred over it. For example, widths of 100 and 60 give a start x of 20. The
		/// source colour is premultiplied by its alpha, so the stored alpha becomes a², and the
		/// destination is scaled by 1 - a².
		/// </summary>
		private Texture2D MixedTextures(Texture2D backgroud, Texture2D newTexture, Texture2D drawTexture)
		{
			Vector2 startPosition = new Vector2((newTexture.width - drawTexture.width) / 2, (newTexture.height - drawTexture.height) / 2);

			newTexture.SetPixels(backgroud.GetPixels());
			for (int i = 0; i < drawTexture.height; i++)
			{
				for (int j = 0; j < drawTexture.width; j++)
				{
					Color tempPixel = drawTexture.GetPixel(j, i) * drawTexture.GetPixel(j, i).a;
					Color pixel = newTexture.GetPixel((int)(j + startPosition.x), (int)(i + startPosition.y)) * (1.0f - tempPixel.a);
					newTexture.SetPixel((int)(j + startPosition.x), (int)(i + startPosition.y), pixel + tempPixel);
				}
			}
			newTexture.Apply();
			return newTexture;
		}

		/// <summary>
		/// Fills each target pixel from its flat index, with x = px % width and y = floor(px /
		/// width). It then samples the source bilinearly at (x/width, y/height). For example, with
		/// a width of 4, px 5 gives x 1, y 1 and u 0.25. Only mip level 0 is written, and Apply
		/// regenerates the rest.
		/// </summary>
		private Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
		{
			Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);
			Color[] rpixels = result.GetPixels(0);
			float incX = ((float)1 / targetWidth);
			float incY = ((float)1 / targetHeight);
			for (int px = 0; px < rpixels.Length; px++)
			{
				rpixels[px] = source.GetPixelBilinear(incX * ((float)px % targetWidth),
					incY * ((float)Mathf.Floor((float)px / targetWidth)));
			}
			result.SetPixels(rpixels, 0);
			result.Apply();
			return result;
		}
		#endregion
    }
}
