/*
 * Editor extension that copies a camera's target RenderTexture into a temporary texture and writes
 * it to a PNG file, logging and returning false when there is no target or when encoding or
 * writing fails.
 */
using UnityEngine;
using UnityEditor;
using System.IO;

public static class NGUIEditorExtensions {

	public static bool SaveRenderTextureAsPNG(this Camera cam, string filename) {
		RenderTexture target = cam.targetTexture;
		
		if(target == null) {
			Debug.LogError("rt == null");
			return false;
		}
		
		// ReadPixels reads from the active render texture, so the target must be made active
		// first.
		RenderTexture.active = target;
		
		Texture2D tex = new Texture2D(target.width, target.height, TextureFormat.ARGB32, false);
		tex.hideFlags = HideFlags.HideAndDontSave;
		
		tex.ReadPixels( new Rect(0, 0, target.width, target.height), 0, 0);
		tex.Apply();
		
		RenderTexture.active = null;
		
		try {
			byte[] bytes = tex.EncodeToPNG();
			
						
			FileStream fs = File.OpenWrite(filename);
			fs.Write(bytes, 0, bytes.Length);
			fs.Close();
		} catch (System.Exception ex) {
			Debug.LogError(ex.Message);
			return false;
		} finally {
			NGUITools.DestroyImmediate(tex);
		}
		
		return true;
	}
	
}
