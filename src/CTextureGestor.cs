/*
 * Holds inspector-assigned textures, materials and colours and hands them to the TextureManager
 * singleton when Initialize is called. Initialize also picks a file-name suffix and scale factor
 * from the screen size. It then starts a coroutine that downloads bar, logo and track images of
 * that size from the streaming assets Graphics folder, one after another. After the last image it
 * calls NextLoadingStep on GlobalData's Data, so the loading sequence advances only after every
 * one of these textures is set.
 */
using UnityEngine;
using System.Collections;

public class CTextureGestor : MonoBehaviour {

	public Texture2D transparentLayer;
	public Texture2D blackLayer;
	public Texture2D fondo_menus;
	public Texture2D fondo_menu_horizontal;
	public Texture2D loadingImage;
	public Color correctColor;
	public Color wrongColor;
	public Material normalWood;
	public Material blueWood;
	public Material orangeWood;
	public Material greenWood;
	public Material redWood;
	public Material[] letterMaterials;
	public Material dotMaterial;
	public Material queryMaterial;

	/// <summary>
	/// Suffix added to every streamed file name; it is empty until Initialize sets it, so the
	/// loader coroutine must not start earlier.
	/// </summary>
	private string index = "";
	
	private TextureManager mngr;
	
	// Use this for initialization
	void Start () {

		
	}

	public void Initialize(){
		
		mngr = TextureManager.Instance;
		
		
		// Either dimension can trigger a size: reaching 2048 selects x4 and factor 4, reaching 960
		// selects x2 and factor 2, anything smaller selects x1; for example, 1280x720 gets x2.
		if(Screen.width >= 2048 || Screen.height >= 2048){
			index = "x4";	
			mngr.factor = 4;
		}else if(Screen.width >= 960 || Screen.height >= 960){
			index = "x2";	
			mngr.factor = 2;
		}else{
			mngr.factor = 1;
			index = "x1";	
		}
		
		
		mngr.transparentLayer = transparentLayer;
		mngr.blackLayer = blackLayer;
		mngr.loadingImage = loadingImage;
		mngr.fondo_menus = fondo_menus;
		mngr.fondo_menu_horizontal = fondo_menu_horizontal;
		
		mngr.normalWood = normalWood;
		mngr.blueWood = blueWood;
		mngr.orangeWood = orangeWood;
		mngr.greenWood = greenWood;
		mngr.redWood = redWood;
			
		mngr.correctColor = correctColor;
		mngr.wrongColor = wrongColor;
		
		mngr.letterMaterials = letterMaterials;
		
		mngr.dotMaterial = dotMaterial;
		
		mngr.queryMaterial = queryMaterial;
		
		
		
		
		StartCoroutine(LoadSideTextures());
		
		
	}

	
	// Update is called once per frame
	void Update () {
		
	}

	IEnumerator LoadSideTextures(){
		
		Debug.Log("START LOAD TEXTURES");
		WWW data;
		
		data = new WWW(Application.streamingAssetsPath+"/Graphics/barra_h_inferior_"+index+".png");
		// Each download is yielded before its texture is read, so the six files load strictly in
		// sequence and each field is filled only when its data has arrived.
		yield return data;
		mngr.barra_h_down = data.texture;
		
		data = new WWW(Application.streamingAssetsPath+"/Graphics/barra_h_superior_"+index+".png");
		yield return data;
		mngr.barra_h_up = data.texture;
		
		data = new WWW(Application.streamingAssetsPath+"/Graphics/logo_"+index+".png");
		yield return data;
		mngr.logo = data.texture;
		
		data = new WWW(Application.streamingAssetsPath+"/Graphics/barra_v_inferior_"+index+".png");
		yield return data;
		mngr.barra_v_down = data.texture;
		
		data = new WWW(Application.streamingAssetsPath+"/Graphics/barra_v_superior_"+index+".png");
		yield return data;
		mngr.barra_v_up = data.texture;
		
		data = new WWW(Application.streamingAssetsPath+"/Graphics/pista_carreras_"+index+".jpg");
		yield return data;
		mngr.pista_carreras = data.texture;
		
		Debug.Log("END LOAD TEXTURES pista_carreras_"+index+".jpg");
		
		
		// Waits one more frame after the last texture before advancing the loading step.
		yield return 0;
		
		
		GlobalData.Instance.Data.NextLoadingStep();
		
	}
	
}
