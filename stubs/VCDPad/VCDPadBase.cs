// Stand-in for the virtual d-pad: a named pad whose directions the host presses.
using UnityEngine;

public class VCDPadBase : MonoBehaviour
{
	public string vcName;

	public bool Left { get; set; }
	public bool Right { get; set; }
	public bool Up { get; set; }
	public bool Down { get; set; }

	public static VCDPadBase GetInstance(string name)
	{
		foreach (VCDPadBase pad in FindObjectsOfType<VCDPadBase>())
		{
			if (pad.vcName == name)
			{
				return pad;
			}
		}
		return null;
	}
}
