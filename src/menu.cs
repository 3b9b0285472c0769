/*
 * A map-selection screen that reads the chosen map index and that map's saved distance and
 * completion flag from PlayerPrefs every frame, then derives the map length, progress bar width
 * and percentage. OnGUI draws these values. Its arrow buttons write a new index back to
 * PlayerPrefs, so the next Update picks it up. Play stores length_map and loads the "map" scene
 * only when the map is unlocked.
 */
using UnityEngine;

public class menu : MonoBehaviour {
	private int completed;
	private int length_map_interface;
	private int length_map;
	private int distanse;
	private int index_map = 0;
	private float percentage_ratio;
	private float length_polosa=0;
	private bool load=false;
	private bool lockedB=false;
	
	public GUIStyle locked;
	public GUIStyle polosa;
	public GUIStyle box_map;
	public GUIStyle button_left;
	public GUIStyle button_right;
	public GUIStyle button;
	public GUIStyle fon;
	public GUIStyle text;	
	
	void Start () {
		AdmobAd.Instance().LoadBannerAd(AdmobAd.BannerAdType.SmartBanner, AdmobAd.AdLayout.Bottom);
		AdmobAd.Instance().ShowBannerAd();
		button.fontSize=Screen.width/35;
		box_map.fontSize=Screen.width/30;
		load=false;
	}	

	void Update () {		
		index_map=PlayerPrefs.GetInt("index_map");
		distanse=PlayerPrefs.GetInt("distance"+index_map);
		completed=PlayerPrefs.GetInt("completed"+index_map);
		// Above index 10, length_map keeps its previous value, which starts at 0. Example: index 3
		// gives 20+30 = 50.
		if(index_map <= 10){
				length_map=20+index_map*10;
		}
		// Converts the map length to the displayed metres. Example: 50 gives 49*6+1 = 295.
		length_map_interface=Mathf.RoundToInt((length_map-1)*6+1);		
		if(distanse>0){
			// The bar reaches its full width, Screen.width/2.064, when distance equals
			// length_map_interface.
			length_polosa=Screen.width/2.064f*((distanse*1.0f)/length_map_interface);
			// Example: distance 59 of 295 gives 20 percent.
			percentage_ratio=100f*distanse/length_map_interface;
		}else{
			length_polosa=0.0f;
			percentage_ratio=0.0f;
		}
		// A map is locked while the previous map's completed key is 0, which is also GetInt's
		// default for a missing key. Map 0 is never locked.
		if(index_map>0 && PlayerPrefs.GetInt("completed"+(index_map-1))==0){
			lockedB=true;	
		}else{
			lockedB=false;	
		}
	}
	
	void OnGUI(){
		GUI.Box (new Rect (0,0,Screen.width,Screen.height),string.Empty, fon);
		GUI.Box (new Rect (Screen.width/4, Screen.height/6, Screen.width/2, Screen.height/1.8f),"Map "+(index_map+1),box_map);
		if(lockedB){
			GUI.Box (new Rect (Screen.width/2.66f, Screen.height/4, Screen.width/4, Screen.height/2.5f),string.Empty, locked);	
		}else{		
			// These text settings are set again on every pass because the Loading label below
			// changes the same style.
			text.fontSize=Screen.width/30;
			text.normal.textColor = Color.black;
			text.alignment=TextAnchor.UpperCenter;
			
			GUI.Label (new Rect (Screen.width/4, Screen.height/3, Screen.width/2, Screen.height/5),"Length map:",text);
			GUI.Label (new Rect (Screen.width/4, Screen.height/2.5f, Screen.width/2, Screen.height/5),string.Empty+length_map_interface+"m.",text);
			text.fontSize=Screen.width/40;
			GUI.Label (new Rect (Screen.width/4, Screen.height/1.72f, Screen.width/2, Screen.height/5),"Progress:",text);
			GUI.Box (new Rect (Screen.width/3.88f, Screen.height/1.577f,length_polosa, Screen.height/13f),string.Empty,polosa);
			
			text.fontSize=Screen.width/30;
			if(completed==0){
				text.normal.textColor=Color.white;
			}else{
				text.normal.textColor=Color.green;
			}
			GUI.Label (new Rect (Screen.width/4, Screen.height/1.56f, Screen.width/2, Screen.height/5),Mathf.Round(percentage_ratio)+"%",text);
		}
		
		if(GUI.Button (new Rect (Screen.width*0.027f, Screen.height/2.7f, Screen.width/10, Screen.height/6),string.Empty,button_left)){
			// The arrows keep the index within 0 to 9.
			if(index_map>0){
				PlayerPrefs.SetInt("index_map", index_map-1);
			}
		}
		if(GUI.Button (new Rect (Screen.width/1.15f, Screen.height/2.7f, Screen.width/10, Screen.height/6),string.Empty,button_right)){
			if(index_map<9){
				PlayerPrefs.SetInt("index_map", index_map+1);
			}
		}
		// When the map is locked, pressing Play does nothing.
		if(GUI.Button (new Rect (Screen.width/1.3f, Screen.height/1.15f, Screen.width/5, Screen.height/11),"Play",button)){
			if(!lockedB){				
				load=true;
				PlayerPrefs.SetInt("length_map",length_map);
				Application.LoadLevel("map");
			}
		}
		
		if(load==true){
			text.fontSize=Screen.width/20;
			text.normal.textColor = Color.green;
			text.alignment=TextAnchor.UpperCenter;
			GUI.Label (new Rect (0, Screen.height/1.3f, Screen.width, Screen.height/5),"Loading ...",text);
		}
	}
}
