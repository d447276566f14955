/*
 * Builds a plus-shaped crosshair from UI images at Start, with an optional centre dot. It reuses
 * the first Canvas found if that canvas renders as a screen-space overlay; otherwise it creates
 * its own overlay canvas. One container holding the line images is then parented to that canvas.
 * The settings are read only once, so changing them later does not alter the built crosshair.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleCrosshair : MonoBehaviour
{
    [Header("Crosshair Settings")]
    public Color crosshairColor = Color.white;
    public float lineLength = 10f;
    public float lineThickness = 2f;
    public float gap = 5f;
    public bool showCenterDot = true;
    public float centerDotSize = 2f;

    private GameObject crosshairCanvas;
    private GameObject crosshairContainer;
    private RectTransform topLine;
    private RectTransform rightLine;
    private RectTransform bottomLine;
    private RectTransform leftLine;
    private RectTransform centerDot;

    void Start()
    {
        CreateCrosshair();
    }

    void CreateCrosshair()
    {
        // Vérifier s'il y a déjà un canvas dans la scène
        Canvas existingCanvas = Object.FindFirstObjectByType<Canvas>();
        
        // Only an overlay canvas is reused; a canvas in any other render mode leads to a new
        // canvas built here.
        if (existingCanvas != null && existingCanvas.renderMode == RenderMode.ScreenSpaceOverlay)
        {
            crosshairCanvas = existingCanvas.gameObject;
        }
        else
        {
            // Créer un nouveau Canvas
            crosshairCanvas = new GameObject("CrosshairCanvas");
            Canvas canvas = crosshairCanvas.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            // A sort order of 100 draws this canvas above overlay canvases with a lower order.
            canvas.sortingOrder = 100; // Mettre au premier plan
            
            crosshairCanvas.AddComponent<CanvasScaler>();
            
            crosshairCanvas.AddComponent<GraphicRaycaster>();
        }

        // Créer le conteneur pour la crosshair
        crosshairContainer = new GameObject("Crosshair");
        crosshairContainer.transform.SetParent(crosshairCanvas.transform, false);
        
        RectTransform containerRect = crosshairContainer.AddComponent<RectTransform>();
        containerRect.anchoredPosition = Vector2.zero;
        // New RectTransforms anchor at the parent's centre, so a zero anchoredPosition centres the
        // container, and each line's offset is measured from the screen middle.
        containerRect.sizeDelta = new Vector2(100, 100);

        // Créer les lignes de la crosshair
        CreateCrosshairLine("TopLine", new Vector2(0, gap + lineLength / 2), 
                           new Vector2(lineThickness, lineLength), out topLine);
        
        // Each line's centre lies gap plus half its length from the middle; with gap 5 and length
        // 10 it sits at 10 and spans 5 to 15 pixels out, leaving a 10-pixel empty cross at the
        // centre.
        CreateCrosshairLine("RightLine", new Vector2(gap + lineLength / 2, 0), 
                           new Vector2(lineLength, lineThickness), out rightLine);
        
        CreateCrosshairLine("BottomLine", new Vector2(0, -gap - lineLength / 2), 
                           new Vector2(lineThickness, lineLength), out bottomLine);
        
        CreateCrosshairLine("LeftLine", new Vector2(-gap - lineLength / 2, 0), 
                           new Vector2(lineLength, lineThickness), out leftLine);
        
        // Créer le point central si demandé
        if (showCenterDot)
        {
            CreateCrosshairLine("CenterDot", Vector2.zero, 
                              new Vector2(centerDotSize, centerDotSize), out centerDot);
        }
    }

    /// <summary>
    /// The out parameter hands each created RectTransform back to its field.
    /// </summary>
    void CreateCrosshairLine(string name, Vector2 position, Vector2 size, out RectTransform rectTransform)
    {
        GameObject lineObj = new GameObject(name);
        lineObj.transform.SetParent(crosshairContainer.transform, false);
        
        rectTransform = lineObj.AddComponent<RectTransform>();
        
        Image image = lineObj.AddComponent<Image>();
        image.color = crosshairColor;
        
        rectTransform.anchoredPosition = position;
        rectTransform.sizeDelta = size;
    }
}
