/*
 * Shows a localized string on one of two text renderers, a tk2dTextMesh or the required
 * EasyFontTextMesh, and switches between them whenever LanguageManager raises OnChangeLanguage.
 * Awake stores each renderer's default size and position and subscribes to that event, Start fills
 * in the first text if nothing has done so yet, and OnDestroy unsubscribes. ChangeText chooses the
 * backend: tk2d is used only when useTk2dTextMesh is set and the loaded language is none of five
 * listed codes; otherwise EasyFont is used. With ScaleDown formatting, text wider than size.x is
 * shrunk to fit, and the selection gizmo draws that width.
 */
using System;

using UnityEngine;

using SmartLocalization;
namespace SmartLocalization.Editor
{
	[RequireComponent(typeof(EasyFontTextMesh))]
	public class LocalizedTextMesh : MonoBehaviour
	{
	    /// <summary>
	    /// None leaves text at its current size; ScaleDown shrinks text wider than size.x but never
	    /// enlarges it.
	    /// </summary>
	    public enum Formatting
	    {
	        None,
	        ScaleDown
	    }
	
	    [SerializeField]
	    private bool useTk2dTextMesh;
	    [SerializeField]
	    private tk2dTextMesh tk2dTextObject;
	    [SerializeField]
	    private tk2dTextMesh tk2dTextObjectOutline;
	    [SerializeField]
	    private string localizedKey = "INSERT_KEY_HERE";
	
	    [SerializeField]
	    private Formatting formatting;
	
	    /// <summary>
	    /// Only size.x is read in the code shown: it is the maximum text width for ScaleDown and
	    /// the gizmo width.
	    /// </summary>
	    [SerializeField]
	    private Vector2 size;
	
	    private EasyFontTextMesh EasyFontTextObject;
	    /// <summary>
	    /// Default size and position are captured once in Awake so that every ScaleDown pass starts
	    /// from them, not from an earlier shrunk result.
	    /// </summary>
	    private float EasyFontTextObjectDefaultSize;
	    private Vector3 EasyFontTextObjectDefaultPosition;
	
	    private Vector3 tk2dTextObjectDefaultScale;
	    private Vector3 tk2dTextObjectDefaultPosition;
	
	    /// <summary>
	    /// Set by ChangeText so that Start skips its own lookup if the text was already assigned
	    /// through LocalizedKey or an outside call.
	    /// </summary>
	    private bool isInitialized = false;
	
	    /// <summary>
	    /// Holds the last string given to ChangeText, including null, before any null is replaced
	    /// with an empty string for display.
	    /// </summary>
	    public string Text;
	    
	    public string LocalizedKey 
	    {
	        get 
	        {
	            return localizedKey;    
	        }
	        // Setting the key refreshes the display immediately instead of waiting for the next
	        // language change.
	        set
	        {
	            localizedKey = value;
	            OnChangeLanguage(LanguageManager.Instance);
	        }
	    }
	
		/// <summary>
		/// Applies the anchor to every renderer that exists; the outline is updated only when the
		/// main tk2d object is assigned, and each Unity TextAnchor value maps to the EasyFont
		/// anchor of the same name.
		/// </summary>
		public TextAnchor anchor
		{
			set
			{
				if (tk2dTextObject != null)
				{
					tk2dTextObject.anchor = value;
	
					if (tk2dTextObjectOutline != null)
					{
					    tk2dTextObjectOutline.anchor = value;
					}
				}
				
				if (EasyFontTextObject != null)
				{
					switch (value)
					{
						case TextAnchor.LowerCenter: EasyFontTextObject.Textanchor = EasyFontTextMesh.TEXT_ANCHOR.LowerCenter; break;
						case TextAnchor.LowerLeft: EasyFontTextObject.Textanchor = EasyFontTextMesh.TEXT_ANCHOR.LowerLeft; break;
						case TextAnchor.LowerRight: EasyFontTextObject.Textanchor = EasyFontTextMesh.TEXT_ANCHOR.LowerRight; break;
						case TextAnchor.MiddleCenter: EasyFontTextObject.Textanchor = EasyFontTextMesh.TEXT_ANCHOR.MiddleCenter; break;
						case TextAnchor.MiddleLeft: EasyFontTextObject.Textanchor = EasyFontTextMesh.TEXT_ANCHOR.MiddleLeft; break;
						case TextAnchor.MiddleRight: EasyFontTextObject.Textanchor = EasyFontTextMesh.TEXT_ANCHOR.MiddleRight; break;
						case TextAnchor.UpperCenter: EasyFontTextObject.Textanchor = EasyFontTextMesh.TEXT_ANCHOR.UpperCenter; break;
						case TextAnchor.UpperLeft: EasyFontTextObject.Textanchor = EasyFontTextMesh.TEXT_ANCHOR.UpperLeft; break;
						case TextAnchor.UpperRight: EasyFontTextObject.Textanchor = EasyFontTextMesh.TEXT_ANCHOR.UpperRight; break;
					}
				}
			}
		}
	
		public Color color
		{
			set
			{
				if (tk2dTextObject != null)
				{
					tk2dTextObject.color = value;
				}
				
				// EasyFont gets the value as both its font color and its shadow color.
				if (EasyFontTextObject != null)
				{
					EasyFontTextObject.SetColor(value);
					EasyFontTextObject.SetShadowColor(value);
				}
			}
		}
		
		public void SetAlpha(float a)
		{
			if (tk2dTextObject != null)
			{
				// Keeps the existing RGB and replaces only the alpha.
				tk2dTextObject.color = new Color(tk2dTextObject.color.r, tk2dTextObject.color.g, tk2dTextObject.color.b, a);
			}
			
			if (EasyFontTextObject != null)
			{
				EasyFontTextObject.FontColorAlpha = a;
			}		
		}
	
	    void Awake()
	    {
	        // The tk2d defaults are recorded only if the object is assigned at Awake; an object
	        // assigned later would be reset to zero scale and position by ScaleDown.
	        if (tk2dTextObject != null)
	        {
	            tk2dTextObjectDefaultScale = tk2dTextObject.scale;
	            tk2dTextObjectDefaultPosition = tk2dTextObject.transform.localPosition;
	        }
	        
	        EasyFontTextObject = GetComponent<EasyFontTextMesh>();
	        
            if (EasyFontTextObject != null)
            {
                EasyFontTextObjectDefaultSize = EasyFontTextObject.Size;
                EasyFontTextObjectDefaultPosition = EasyFontTextObject.transform.localPosition;
            }
            
            // Subscribing here, before Start, means a language change that happens between Awake
            // and Start already updates the text.
            LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
	    }	    
	
		void Start () 
	    {	        
	        if (!isInitialized)
	        {
	        	OnChangeLanguage(LanguageManager.Instance);
	        }		
	    }
	
		private void OnDestroy()
	    {
			// Checking HasInstance first means teardown reaches Instance only when a manager
			// exists.
			if (LanguageManager.HasInstance)
			{
	        	LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
			}
	    }
	
	    private void OnChangeLanguage(LanguageManager thisLanguageManager)
	    {
	        // An empty key leaves the current text unchanged; the handler's argument is ignored in
	        // favor of LanguageManager.Instance.
	        if (localizedKey != String.Empty)
	        {
	            ChangeText(LanguageManager.Instance.GetTextValue(localizedKey));
	        }    
	    }
	
	    /// <summary>
	    /// Uses the same backend test as ChangeText, so the bounds come from whichever renderer is
	    /// currently showing the text; the two conditions must be kept in step.
	    /// </summary>
	    public Bounds GetEstimatedMeshBoundsForString(string text)
	    {
	        if (useTk2dTextMesh && LanguageManager.Instance.LoadedLanguage != "zh-CHS" && LanguageManager.Instance.LoadedLanguage != "ko-KR" 
	            && LanguageManager.Instance.LoadedLanguage != "ru" && LanguageManager.Instance.LoadedLanguage != "ja" && LanguageManager.Instance.LoadedLanguage != "th")
	        {
	            return tk2dTextObject.GetEstimatedMeshBoundsForString(text);
	        }
	        else
	        {
	            return EasyFontTextObject.GetEstimatedMeshBoundsForString(text);
	        } 
	    }
	    
	    public void ChangeText(string text)
	    {
	        Text = text;
	
	        isInitialized = true;
	        // The tk2d branch runs only if useTk2dTextMesh is set and the loaded language is none
	        // of the five listed codes; every other case falls through to EasyFont.
	        if (useTk2dTextMesh && LanguageManager.Instance.LoadedLanguage != "zh-CHS" && LanguageManager.Instance.LoadedLanguage != "ko-KR" 
	            && LanguageManager.Instance.LoadedLanguage != "ru" && LanguageManager.Instance.LoadedLanguage != "ja" && LanguageManager.Instance.LoadedLanguage != "th")
	        {
	            // Hides the EasyFont text by disabling both the component and this object's
	            // MeshRenderer.
	            if (EasyFontTextObject != null)
	            {
	                EasyFontTextObject.enabled = false;
	                this.GetComponent<MeshRenderer>().enabled = false;
	            }
	            
	            if (tk2dTextObject != null)
	            {
	                tk2dTextObject.text = (text == null)?string.Empty:text;
	                // maxChars is set to the new text's length so the tk2d mesh has room for every
	                // character.
	                tk2dTextObject.maxChars = tk2dTextObject.text.Length;
	                
					tk2dTextObject.gameObject.SetActive(true);
					
					if (tk2dTextObjectOutline != null)
					{
						tk2dTextObjectOutline.text = (text == null)?string.Empty:text;
						tk2dTextObjectOutline.maxChars = tk2dTextObjectOutline.text.Length;
						
						tk2dTextObjectOutline.gameObject.SetActive(true);
					}
					
					// Scaling is skipped when the tk2d object's own formatting flag is set.
					if (formatting == Formatting.ScaleDown && !tk2dTextObject.formatting)
					{
					    // Resetting to the stored defaults first keeps repeated calls from
					    // compounding earlier shrinks.
					    tk2dTextObject.scale = tk2dTextObjectDefaultScale;	
					    if (tk2dTextObjectOutline != null)
					    {
					        tk2dTextObjectOutline.scale = tk2dTextObject.scale;
					    }
					    
					    tk2dTextObject.transform.localPosition = tk2dTextObjectDefaultPosition;
					    
						Bounds currentBounds = tk2dTextObject.GetEstimatedMeshBoundsForString(tk2dTextObject.text);
						// Example: size.x = 200 and an estimated width of 400 give 0.5, so the
						// scale is halved; a width of 100 gives 2, which is not below 1, so the
						// text stays at its default scale.
						float scaleCorrection = size.x / currentBounds.size.x;
					
						if (scaleCorrection < 1)
						{
						    tk2dTextObject.scale *= scaleCorrection;
						    if (tk2dTextObjectOutline != null)
						    {
						        tk2dTextObjectOutline.scale = tk2dTextObject.scale;
						    }
						    // The local y position is multiplied by the same factor (0.5 in the
						    // example above); x and z are left unchanged.
						    tk2dTextObject.transform.localPosition = new Vector3(tk2dTextObject.transform.localPosition.x, tk2dTextObject.transform.localPosition.y * scaleCorrection, tk2dTextObject.transform.localPosition.z);
						}
					}
				}		
	        }
	        else
	        {
	            // If no EasyFont component exists, this branch only records Text and changes
	            // nothing on screen.
	            if (EasyFontTextObject != null)
	            {
					if (tk2dTextObject != null)
					{
						// Deactivating the tk2d objects keeps them from showing stale text in a
						// language that has switched to EasyFont.
						tk2dTextObject.gameObject.SetActive(false);
						
						if (tk2dTextObjectOutline != null)
						{
							tk2dTextObjectOutline.gameObject.SetActive(false);
						}
					}		            
		            
					EasyFontTextObject.Text = (text == null)?string.Empty:text;
					
					if (formatting == Formatting.ScaleDown)
					{
					    EasyFontTextObject.Size = EasyFontTextObjectDefaultSize;
					    EasyFontTextObject.transform.localPosition = EasyFontTextObjectDefaultPosition;
					    
						Bounds currentBounds = EasyFontTextObject.GetEstimatedMeshBoundsForString(EasyFontTextObject.Text);
						// Same fit rule as the tk2d branch, but only the font Size changes and the
						// position stays at its default. An estimated width of zero makes the
						// quotient infinite or NaN, and the comparison below is then false, so
						// nothing shrinks.
						float scaleCorrection = size.x / currentBounds.size.x;
					
						if (scaleCorrection < 1)
						{
						    EasyFontTextObject.Size = EasyFontTextObject.Size * scaleCorrection;
						}
					}		            
		            // The renderer is turned back on after the text and size are set, undoing what
		            // the tk2d branch disables.
		            EasyFontTextObject.enabled = true;
		            this.GetComponent<MeshRenderer>().enabled = true;
				}
	        }
	    }
	
	    void OnDrawGizmosSelected()
	    {
		    Vector3 a = Vector3.zero;
		    Vector3 b = Vector3.zero;
		    Vector3 c = Vector3.zero;
		    Vector3 d = Vector3.zero;
	
	        if (formatting == Formatting.ScaleDown)
	        {
	            EasyFontTextMesh e = GetComponent<EasyFontTextMesh>();
	            if (e != null)
	            {
	                Gizmos.color = Color.blue;
			        // Center anchors put the lines at ±size.x/2, left anchors span from the
			        // position to +size.x, and right anchors span from -size.x to the position.
			        switch (e.Textanchor)
			        {
			            case EasyFontTextMesh.TEXT_ANCHOR.UpperCenter:
			            case EasyFontTextMesh.TEXT_ANCHOR.MiddleCenter:
			            case EasyFontTextMesh.TEXT_ANCHOR.LowerCenter:
					        a = e.transform.position - Vector3.right * size.x / 2f + Vector3.up * 50;
					        c = e.transform.position - Vector3.right * size.x / 2f - Vector3.up * 50;
					        b = e.transform.position + Vector3.right * size.x / 2f + Vector3.up * 50;
					        d = e.transform.position + Vector3.right * size.x / 2f - Vector3.up * 50;
					        break;
					    case EasyFontTextMesh.TEXT_ANCHOR.UpperLeft:
					    case EasyFontTextMesh.TEXT_ANCHOR.MiddleLeft:
			            case EasyFontTextMesh.TEXT_ANCHOR.LowerLeft:
					        a = e.transform.position + Vector3.up * 50f;
					        c = e.transform.position - Vector3.up * 50f;
					        b = e.transform.position + Vector3.right * size.x + Vector3.up * 50f;
					        d = e.transform.position + Vector3.right * size.x - Vector3.up * 50f;
					        break;
					    case EasyFontTextMesh.TEXT_ANCHOR.UpperRight:
			            case EasyFontTextMesh.TEXT_ANCHOR.MiddleRight:
			            case EasyFontTextMesh.TEXT_ANCHOR.LowerRight:
					        a = e.transform.position - Vector3.right * size.x + Vector3.up * 50f;
					        c = e.transform.position - Vector3.right * size.x - Vector3.up * 50f;
					        b = e.transform.position + Vector3.up * 50f;
					        d = e.transform.position - Vector3.up * 50f;
					        break;
			        }
					Gizmos.DrawLine(a, c);
					Gizmos.DrawLine(b, d);					            
	            }
	            
	            // The red lines are drawn only when the tk2d object would actually be scaled,
	            // which mirrors the formatting check in ChangeText.
	            if (useTk2dTextMesh && tk2dTextObject != null && !tk2dTextObject.formatting)
	            {
			        Gizmos.color = Color.red;
			        switch (tk2dTextObject.anchor)
			        {
			            case TextAnchor.UpperCenter:
			            case TextAnchor.MiddleCenter:
			            case TextAnchor.LowerCenter:
					        a = tk2dTextObject.transform.position - Vector3.right * size.x / 2f + Vector3.up * 50;
					        c = tk2dTextObject.transform.position - Vector3.right * size.x / 2f - Vector3.up * 50;
					        b = tk2dTextObject.transform.position + Vector3.right * size.x / 2f + Vector3.up * 50;
					        d = tk2dTextObject.transform.position + Vector3.right * size.x / 2f - Vector3.up * 50;
					        break;
					    case TextAnchor.UpperLeft:
					    case TextAnchor.MiddleLeft:
			            case TextAnchor.LowerLeft:
					        a = tk2dTextObject.transform.position + Vector3.up * 50;
					        c = tk2dTextObject.transform.position - Vector3.up * 50;
					        b = tk2dTextObject.transform.position + Vector3.right * size.x + Vector3.up * 50;
					        d = tk2dTextObject.transform.position + Vector3.right * size.x - Vector3.up * 50;
					        break;
					    case TextAnchor.UpperRight:
			            case TextAnchor.MiddleRight:
			            case TextAnchor.LowerRight:
					        a = tk2dTextObject.transform.position - Vector3.right * size.x + Vector3.up * 50f;
					        c = tk2dTextObject.transform.position - Vector3.right * size.x - Vector3.up * 50f;
					        b = tk2dTextObject.transform.position + Vector3.up * 50f;
					        d = tk2dTextObject.transform.position - Vector3.up * 50f;
					        break;
			        }
					Gizmos.DrawLine(a, c);
					Gizmos.DrawLine(b, d);
			    }
	        }
	    }
	}
}
