/*
 * Turns a replacement shader on or off for the sprite camera. While it is on, every RawImage three
 * levels under graphicManager is kept on a material with that shader. OldPhoto records the
 * requested state, Update reapplies the effect each frame while it is on, and
 * SetOldPhotoImageEffect does the camera and material work.
 */
using UnityEngine;
using UnityEngine.UI;
using Utage;

/// <summary>
/// Utage의 Basic RenderTexture에 Shader 적용할 때 사용합니다.
/// Main UI Canvas Camera가 아닌, Sprite Camera에 적용됩니다.
/// </summary>
public class HLImageEffect : MonoBehaviour
{
    public Utage.AdvEngine engine;
    public Camera spriteCamera;
    public GameObject graphicManager;

    private string shaderName = "";
    private bool isEffectOn = false;

    void OldPhoto(AdvCommandSendMessageByName command)
    {
        // Arg3 selects the mode and defaults to On when the cell gives no value; any value other
        // than On or Off leaves the current state unchanged.
        string effectModeArg = command.ParseCellOptional<string>(AdvColumnName.Arg3, "On");

        if (effectModeArg.Equals("On"))
        {
            isEffectOn = true;
            shaderName = "Custom/OldPhoto";
        }
        else if (effectModeArg.Equals("Off"))
        {
            isEffectOn = false;
            spriteCamera.SetReplacementShader(Shader.Find("None"), "RenderType");
            SetOldPhotoImageEffect("None", "RenderType");
        }
    }

    void Update()
    {
        if (!isEffectOn)
            return;

        SetOldPhotoImageEffect(shaderName, "RenderType");
    }

    void SetOldPhotoImageEffect(string shaderName, string renderType)
    {
        spriteCamera.SetReplacementShader(Shader.Find(shaderName), renderType);
        
        // Walks layer groups, then their layers, then each layer's children, so only objects
        // exactly three levels below graphicManager are touched.
        foreach (Transform childLayerGroup in graphicManager.transform)
        {
            foreach (Transform childLayer in childLayerGroup)
            {
                foreach (Transform child in childLayer)
                {
                    var rawImage = child.GetComponent<RawImage>();

                    if (!shaderName.Equals("None"))
                    {
                        // A child gets a new Material only when it has none with this shader yet.
                        if (rawImage.material == null || rawImage.material.shader != Shader.Find(shaderName))
                            rawImage.material = new Material(Shader.Find(shaderName));
                    }
                    else
                    {
                        rawImage.material = null;
                    }
                }
            }
        }
    }
}
