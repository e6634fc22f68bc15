using UnityEngine;

/// <summary>
/// Contains helper functions for rendering popup text in the Game View for debugging in the game.
/// </summary>
public static class EditorGizmos
{
    private static GUIStyle worldLabelGUIStyle;
    public static GUIStyle WorldLabelGUIStyle
    {
        get
        {
            if(worldLabelGUIStyle == null)
            {
                worldLabelGUIStyle = new GUIStyle();
                worldLabelGUIStyle.fontSize = 18;
                worldLabelGUIStyle.fontStyle = FontStyle.Bold;
            }
            return worldLabelGUIStyle;
        }
        
    }
}
