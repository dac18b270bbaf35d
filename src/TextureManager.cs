/*
 * Keeps shared textures, materials and colors in one lazily created object reached through
 * Instance; every field but factor starts unset until other code assigns it.
 */
using UnityEngine;

public class TextureManager {
	/// <summary>
	/// Stays null until Instance is first read.
	/// </summary>
	private static TextureManager instance;

    public Texture2D transparentLayer;
    public Texture2D blackLayer;

    public Texture2D premioTorneo;
    
    public Texture2D logo;

    public Material normalWood;
    public Material blueWood;
    public Material orangeWood;
    public Material greenWood;
    public Material redWood;

    public Color correctColor;
    public Color wrongColor;

    public Texture2D barra_h_up;
    public Texture2D barra_h_down;
    public Texture2D barra_v_up;
    public Texture2D barra_v_down;


    public Texture2D fondo_menus;
    public Texture2D fondo_menu_horizontal;
    public Texture2D loadingImage;
    public Texture2D pista_carreras;
    /// <summary>
    /// Starts at 1 in each new instance.
    /// </summary>
    public int factor = 1;

    //Question Manager
    public Material[] letterMaterials;
    public Material dotMaterial;
    public Material queryMaterial;

	public static TextureManager Instance {
		get {
			// The object is created only on the first read, and later reads return that same
			// object.
			if (instance == null) {
				instance = new TextureManager();
			}
			return instance;		
		}
	}
}
