/*
 * Builds and runs an in-app store screen. Initialize creates the bars, a translucent box, the item
 * buttons and a close button, routes every button to btn_pressed, and makes this object the store
 * listener's delegate. Each GUI pass, OnGUI paints a full-screen background, renders the UI camera
 * over it, then writes each offer's text over its button, adding a price once the listener knows
 * it. Pressing close re-enters the daily-info screen, tears everything down through Destroy and
 * deactivates this object. Until Initialize runs, or after Destroy, OnGUI draws only the
 * background.
 */
using System;
using System.Collections;
using UnityEngine;

public class UITienda : MonoBehaviour, AssemblyCSharp.IStoreDelegate
{
	public PubliManager publiManager;
	public CDailyInfo dailyInfoRetriever;
	public GUIStyle text;
	public UIToolkit atlas_1;
	private UIButton premium;
	private UIButton btn10R;
	private UIButton btn50R;
	private UIButton btn250R;
	private UIButton btn4000R;
	private UIButton btnTapJoy;
	private UIButton btnRestore;
	private UIButton btnVolver;
	/// <summary>
	/// Holds the non-button sprites so that Destroy can release them in one loop; Initialize
	/// replaces it with a new list each time.
	/// </summary>
	private ArrayList sprites;
	private UIStateSprite barraSuperior;
	private UIStateSprite barraInferior;
	private UIStateSprite logoLetris;
	private UIStateSprite icoTienda;
	private UIStateSprite contenedor;
	/// <summary>
	/// Found by name in Initialize. OnGUI renders it by hand so the buttons are drawn after the
	/// background.
	/// </summary>
	private GameObject UICamera;
	
	private void Start()
	{
	}
	
	private void Update()
	{
		// Escape takes the same path as the close button. That path deactivates this object, so
		// Update stops running after the first frame the key is held.
		if (Input.GetKey(KeyCode.Escape))
		{
			this.btn_pressed(this.btnVolver);
		}
	}
	
	public void Initialize()
	{
		this.publiManager.hideBanner();
		// Registers this object so the store listener reports back to it through IStoreDelegate.
		StoreKitEventListener.Instance.storeDelegate = this;
		this.sprites = new ArrayList();
		this.barraSuperior = UIStateSprite.create(this.atlas_1, "barraVSuperior.png", 0, 0);
		this.barraSuperior.positionFromTop(0f);
		this.logoLetris = UIStateSprite.create(this.atlas_1, "logo_letris.png", 0, 0);
		this.logoLetris.parentUIObject = this.barraSuperior;
		this.logoLetris.positionFromTop(0.1f);
		// The lower bar reuses the top bar's image, flipped 180 degrees about X.
		this.barraInferior = UIStateSprite.create(this.atlas_1, "barraVSuperior.png", 0, 0);
		this.barraInferior.eulerAngles = new Vector3(180f, 0f, 0f);
		// The offset is the bar's height as a fraction of the screen, negated. For example, a 100
		// px bar on a 1000 px screen gives -0.1.
		this.barraInferior.positionFromBottom(-this.barraInferior.height / (float)Screen.height);
		GlobalData.fitScreenWidth(this.barraInferior);
		GlobalData.fitScreenWidth(this.barraSuperior);
		this.sprites.Add(this.logoLetris);
		this.sprites.Add(this.barraInferior);
		this.sprites.Add(this.barraSuperior);
		this.contenedor = UIStateSprite.create(this.atlas_1, "caja_menu_full.png", 0, 0);
		this.contenedor.positionFromCenter(0f, 0f);
		Vector3 scale = this.contenedor.scale;
		this.contenedor.scale = scale;
		// Only alpha changes, to 0.6, so the background shows through the box.
		Color color = this.contenedor.color;
		color.a = 0.6f;
		this.contenedor.color = color;
		this.sprites.Add(this.contenedor);
		this.icoTienda = UIStateSprite.create(this.atlas_1, "icono_compra.png", 0, 0);
		this.icoTienda.parentUIObject = this.contenedor;
		this.icoTienda.positionFromTopLeft(0.04f, 0.2f);
		this.sprites.Add(this.icoTienda);
		this.btnRestore = UIButton.create(this.atlas_1, "btnRestaurar.png", "btnRestaurarS.png", 0, 0);
		this.btnRestore.scale = new Vector3(0.9f, 0.9f, 0.9f);
		// Uses 65% of the lower bar's height minus the button's own height, each as a screen
		// fraction. For example, 100 px and 80 px on a 1000 px screen give 0.065 - 0.08 = -0.015.
		this.btnRestore.positionFromBottom(this.barraInferior.height / (float)Screen.height * 0.65f - this.btnRestore.height / (float)Screen.height);
		// Moves the button 1.5 units toward lower z while keeping its x and y.
		this.btnRestore.position = new Vector3(this.btnRestore.position.x, this.btnRestore.position.y, this.btnRestore.position.z - 1.5f);
		this.btnRestore.onTouchUpInside += new Action<UIButton>(this.btn_pressed);
		this.btnRestore.hidden = true;
		this.premium = UIButton.create(this.atlas_1, "btnComprar.png", "btnComprarS.png", 0, 0);
		this.premium.scale = new Vector3(0.9f, 0.9f, 0.9f);
		this.premium.parentUIObject = this.contenedor;
		this.premium.positionFromTop(0.16f);
		this.premium.onTouchUpInside += new Action<UIButton>(this.btn_pressed);
		// A nonzero "noads" value hides the ad-removal offer. OnGUI checks again each pass, so a
		// later purchase also hides it.
		if (PlayerPrefs.GetInt("noads", 0) != 0)
		{
			this.premium.hidden = true;
		}
		// The offer buttons share one texture and are stacked in the box at 0.14 steps from 0.16
		// down to 0.86 of its height. The quantity shown to the player comes from the OnGUI label,
		// not from the field name.
		this.btn10R = UIButton.create(this.atlas_1, "btnComprar.png", "btnComprarS.png", 0, 0);
		this.btn10R.scale = new Vector3(0.9f, 0.9f, 0.9f);
		this.btn10R.parentUIObject = this.contenedor;
		this.btn10R.positionFromTop(0.3f);
		this.btn10R.onTouchUpInside += new Action<UIButton>(this.btn_pressed);
		this.btn50R = UIButton.create(this.atlas_1, "btnComprar.png", "btnComprarS.png", 0, 0);
		this.btn50R.scale = new Vector3(0.9f, 0.9f, 0.9f);
		this.btn50R.parentUIObject = this.contenedor;
		this.btn50R.positionFromTop(0.44f);
		this.btn50R.onTouchUpInside += new Action<UIButton>(this.btn_pressed);
		this.btn250R = UIButton.create(this.atlas_1, "btnComprar.png", "btnComprarS.png", 0, 0);
		this.btn250R.scale = new Vector3(0.9f, 0.9f, 0.9f);
		this.btn250R.parentUIObject = this.contenedor;
		this.btn250R.positionFromTop(0.58f);
		this.btn250R.onTouchUpInside += new Action<UIButton>(this.btn_pressed);
		this.btn4000R = UIButton.create(this.atlas_1, "btnComprar.png", "btnComprarS.png", 0, 0);
		this.btn4000R.scale = new Vector3(0.9f, 0.9f, 0.9f);
		this.btn4000R.parentUIObject = this.contenedor;
		this.btn4000R.positionFromTop(0.72f);
		this.btn4000R.onTouchUpInside += new Action<UIButton>(this.btn_pressed);
		this.btnTapJoy = UIButton.create(this.atlas_1, "btnComprar.png", "btnComprarS.png", 0, 0);
		this.btnTapJoy.scale = new Vector3(0.9f, 0.9f, 0.9f);
		this.btnTapJoy.parentUIObject = this.contenedor;
		this.btnTapJoy.positionFromTop(0.86f);
		this.btnTapJoy.onTouchUpInside += new Action<UIButton>(this.btn_pressed);
		// On Samsung builds the Tapjoy button is hidden, and OnGUI also skips its label.
		if (GlobalData.Instance.IS_SAMSUNG)
		{
			this.btnTapJoy.hidden = true;
		}
		this.btnVolver = UIButton.create(this.atlas_1, "boton_cerrar.png", "boton_cerrarS.png", 0, 0);
		this.btnVolver.parentUIObject = this.barraSuperior;
		this.btnVolver.positionFromTopLeft(0.1f, 0.1f);
		this.btnVolver.onTouchUpInside += new Action<UIButton>(this.btn_pressed);
		this.UICamera = GameObject.Find("UICamera");
	}
	
	/// <summary>
	/// Destroys every button and sprite, then nulls the references. Once btnVolver is null, OnGUI
	/// stops drawing labels. The list keeps its null slots until Initialize builds a new list.
	/// </summary>
	private void Destroy()
	{
		this.publiManager.hideBanner();
		this.btnRestore.destroy();
		this.btnRestore = null;
		this.premium.destroy();
		this.premium = null;
		this.btn10R.destroy();
		this.btn10R = null;
		this.btn50R.destroy();
		this.btn50R = null;
		this.btn250R.destroy();
		this.btn250R = null;
		this.btn4000R.destroy();
		this.btn4000R = null;
		this.btnTapJoy.destroy();
		this.btnTapJoy = null;
		this.btnVolver.destroy();
		this.btnVolver = null;
		foreach (UIStateSprite uistateSprite in this.sprites)
		{
			uistateSprite.destroy();
		}
		for (int i = 0; i < this.sprites.Count; i++)
		{
			this.sprites[i] = null;
		}
	}
	
	/// <summary>
	/// The click sound plays first. The button is then compared with each field in turn, and the
	/// first match does its action and returns.
	/// </summary>
	private void btn_pressed(UIButton btn)
	{
		SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.80f);
		if (btn == this.btnRestore)
		{
			StoreKitEventListener.Instance.restoreAndroidPurchases();
			return;
		}
		if (btn == this.premium)
		{
			StoreKitEventListener.Instance.buyAndroidItem(StoreKitEventListener.Instance.noads);
			return;
		}
		if (btn == this.btn10R)
		{
			StoreKitEventListener.Instance.buyAndroidItem(StoreKitEventListener.Instance.pack1);
			return;
		}
		if (btn == this.btn50R)
		{
			StoreKitEventListener.Instance.buyAndroidItem(StoreKitEventListener.Instance.pack2);
			return;
		}
		if (btn == this.btn250R)
		{
			StoreKitEventListener.Instance.buyAndroidItem(StoreKitEventListener.Instance.pack3);
			return;
		}
		if (btn == this.btn4000R)
		{
			StoreKitEventListener.Instance.buyAndroidItem(StoreKitEventListener.Instance.pack4);
			return;
		}
		if (btn == this.btnTapJoy)
		{
			TapjoyPlugin.ShowOffers();
			return;
		}
		// Closing activates and initializes the daily-info screen before tearing this one down.
		// Destroy has to run before SetActive(false), while the references are still set.
		if (btn == this.btnVolver)
		{
			this.dailyInfoRetriever.gameObject.SetActive(true);
			this.dailyInfoRetriever.Initialize(true);
			this.Destroy();
			base.gameObject.SetActive(false);
		}
	}
	
	private void OnGUI()
	{
		// The background is drawn on every GUI event, before the camera render, so the buttons end
		// up on top of it.
		GUI.DrawTexture(new Rect(0f, 0f, (float)Screen.width, (float)Screen.height), TextureManager.Instance.fondo_menus);
		if (this.UICamera != null && this.btnVolver != null)
		{
			// Rendering the camera inside OnGUI puts the buttons over the background. The labels
			// drawn afterwards then sit on top of the buttons.
			this.UICamera.camera.Render();
			this.text.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.8f);
			this.text.alignment = TextAnchor.MiddleCenter;
			this.text.normal.textColor = Color.white;
			// GUI rects measure y down from the top, so the sprite's y is negated to place the
			// title at the box's height, plus 5% of the box's height.
			GUI.Label(new Rect(0f, -this.contenedor.position.y + this.contenedor.height * 0.05f, (float)Screen.width, this.icoTienda.height), GlobalData.Instance.GetInterfaceValue("shop").ToUpper(), this.text);
			this.text.normal.textColor = new Color(0.22f, 0.232f, 0.238f);
			this.text.alignment = TextAnchor.MiddleLeft;
			this.text.fontSize = (int)(GlobalData.Instance.menuButtonFontSize * 0.6f);
			// Every offer label is inset from its button's left edge by 26% of btn10R's width and
			// spans 85% of its own button's width. For example, a 400 px button gives a 104 px
			// inset and a 340 px label.
			float num = this.btn10R.width * 0.26f;
			if (PlayerPrefs.GetInt("noads", 0) == 0)
			{
				// The price is appended only once the listener's price table has that product's
				// key; until then the bare text is shown.
				if (StoreKitEventListener.Instance.precios.ContainsKey(StoreKitEventListener.Instance.noads))
				{
					GUI.Label(new Rect(this.premium.position.x + num, -this.premium.position.y, this.premium.width * 0.85f, this.premium.height), "QUITAR PUBLICIDAD " + StoreKitEventListener.Instance.precios[StoreKitEventListener.Instance.noads], this.text);
				}
				else
				{
					GUI.Label(new Rect(this.premium.position.x + num, -this.premium.position.y, this.premium.width * 0.85f, this.premium.height), "QUITAR PUBLICIDAD", this.text);
				}
			}
			else
			{
				this.premium.hidden = true;
			}
			if (StoreKitEventListener.Instance.precios.ContainsKey(StoreKitEventListener.Instance.pack1))
			{
				GUI.Label(new Rect(this.btn10R.position.x + num, -this.btn10R.position.y, this.btn10R.width * 0.85f, this.btn10R.height), "10 REINTENTOS " + StoreKitEventListener.Instance.precios[StoreKitEventListener.Instance.pack1], this.text);
			}
			else
			{
				GUI.Label(new Rect(this.btn10R.position.x + num, -this.btn10R.position.y, this.btn10R.width * 0.85f, this.btn10R.height), "10 REINTENTOS", this.text);
			}
			if (StoreKitEventListener.Instance.precios.ContainsKey(StoreKitEventListener.Instance.pack2))
			{
				GUI.Label(new Rect(this.btn50R.position.x + num, -this.btn50R.position.y, this.btn50R.width * 0.85f, this.btn50R.height), "125 REINTENTOS " + StoreKitEventListener.Instance.precios[StoreKitEventListener.Instance.pack2], this.text);
			}
			else
			{
				GUI.Label(new Rect(this.btn50R.position.x + num, -this.btn50R.position.y, this.btn50R.width * 0.85f, this.btn50R.height), "125 REINTENTOS", this.text);
			}
			if (StoreKitEventListener.Instance.precios.ContainsKey(StoreKitEventListener.Instance.pack3))
			{
				GUI.Label(new Rect(this.btn250R.position.x + num, -this.btn250R.position.y, this.btn250R.width * 0.85f, this.btn250R.height), "400 REINTENTOS " + StoreKitEventListener.Instance.precios[StoreKitEventListener.Instance.pack3], this.text);
			}
			else
			{
				GUI.Label(new Rect(this.btn250R.position.x + num, -this.btn250R.position.y, this.btn250R.width * 0.85f, this.btn250R.height), "400 REINTENTOS", this.text);
			}
			if (StoreKitEventListener.Instance.precios.ContainsKey(StoreKitEventListener.Instance.pack4))
			{
				GUI.Label(new Rect(this.btn4000R.position.x + num, -this.btn4000R.position.y, this.btn4000R.width * 0.85f, this.btn4000R.height), "2000 REINTENTOS " + StoreKitEventListener.Instance.precios[StoreKitEventListener.Instance.pack4], this.text);
			}
			else
			{
				GUI.Label(new Rect(this.btn4000R.position.x + num, -this.btn4000R.position.y, this.btn4000R.width * 0.85f, this.btn4000R.height), "2000 REINTENTOS", this.text);
			}
			// The Tapjoy label is skipped on Samsung builds, matching the hidden button.
			if (!GlobalData.Instance.IS_SAMSUNG)
			{
				GUI.Label(new Rect(this.btnTapJoy.position.x + num, -this.btnTapJoy.position.y, this.btnTapJoy.width * 0.85f, this.btnTapJoy.height), "GRATIS CON TAPJOY", this.text);
			}
			// Resets the style's size and alignment to the menu defaults, since the style object
			// is changed above on every pass.
			this.text.fontSize = GlobalData.Instance.menuButtonFontSize;
			this.text.alignment = TextAnchor.MiddleCenter;
		}
	}
	
	private void restaurarCompras()
	{
		Debug.Log("Restaurar");
	}
	
	/// <summary>
	/// Sets the premium flag, saves 99999 trainings, mirrors that count into GlobalData, writes
	/// PlayerPrefs to disk and tells the player.
	/// </summary>
	private void GetPremium()
	{
		PlayerPrefs.SetInt("ePremium", 1000);
		PlayerPrefs.SetInt("entrenamientosLeft", 99999);
		GlobalData.Instance.entrenamientosLeft = PlayerPrefs.GetInt("entrenamientosLeft");
		PlayerPrefs.Save();
		this.ShowPrompt("Ahora tienes entrenamientos ilimitados");
	}
	
	private void AddTokens(int num)
	{
		// Adds to the stored count, which reads as 0 when the key is missing. For example, 10
		// stored plus 125 bought saves 135, and the prompt reports 135.
		PlayerPrefs.SetInt("tokens", PlayerPrefs.GetInt("tokens") + num);
		PlayerPrefs.Save();
		this.ShowPrompt("Has comprado " + num + " reintentos. Tienes un total de " + PlayerPrefs.GetInt("tokens") + ".");
	}
	
	/// <summary>
	/// Only logs the result of the purchase; it changes no state.
	/// </summary>
	public void compraFinalizadaConExito(bool yes)
	{
		Debug.Log("COMPRA FINALIZADA " + yes);
	}
	
	private void ShowPrompt(string mensaje)
	{
		// The idle flag is set before the native alert opens, so it is already true while the
		// alert is up.
		GlobalData.Instance.idleByPrompt = true;
		string title = "Información";
		EtceteraAndroid.showAlert(title, mensaje, "Ok");
	}
}
