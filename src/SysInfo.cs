/*
 * Fills labels with the processor count, system memory, graphics memory and current quality level,
 * and places itself near the left screen edge. The counts are appended with +=, so each label's
 * existing text stays in front as a caption. UpdateQuality is public and can be called again to
 * refresh the quality label.
 */
using UnityEngine;

public class SysInfo : Singleton<SysInfo> {
	// Use this for initialization
	void Start () {
		UpdateQuality ();

        transform.FindChild("ProcessorCount").GetComponent<UILabel>().text += SystemInfo.processorCount;

        UILabel systemMemorySize = transform.FindChild("SystemMemorySize").GetComponent<UILabel>();
        systemMemorySize.text += SystemInfo.systemMemorySize + " MB";

        UILabel graphicsMemorySize = transform.FindChild("GraphicsMemorySize").GetComponent<UILabel>();
        graphicsMemorySize.text += SystemInfo.graphicsMemorySize + " MB";

        // Example with screenWidth 1280: x = -640 + 15 = -625.
        transform.localPosition = new Vector3(-NGUIManager.Instance.screenWidth/2+15, -322, 0);

        _ = SysInfo.Instance;

        UpdateQuality ();

    }

    /// <summary>
    /// Maps quality levels 0 to 5 to names. Any other level leaves the label's previous text
    /// unchanged.
    /// </summary>
    public void UpdateQuality() {
        if (QualitySettings.GetQualityLevel () == 0) {
            transform.FindChild("Quality").GetComponent<UILabel>().text = "Quality: Fastest";
        } else if (QualitySettings.GetQualityLevel () == 1) {
            transform.FindChild("Quality").GetComponent<UILabel>().text = "Quality: Fast";
        } else if (QualitySettings.GetQualityLevel () == 2) {
            transform.FindChild("Quality").GetComponent<UILabel>().text = "Quality: Simple";
        } else if (QualitySettings.GetQualityLevel () == 3) {
            transform.FindChild("Quality").GetComponent<UILabel>().text = "Quality: Good";
        } else if (QualitySettings.GetQualityLevel () == 4) {
            transform.FindChild("Quality").GetComponent<UILabel>().text = "Quality: Beautiful";
        } else if (QualitySettings.GetQualityLevel () == 5) {
            transform.FindChild("Quality").GetComponent<UILabel>().text = "Quality: Fantastic";
        }
    }
}
