/*
 * Settings dialog that turns on the toggle for the stored figure and saves the figure picked by
 * the player.
 */
using UnityEngine.UI;
using UnityEngine;

public class SettingsDialog : Dialog 
{
	public Toggle toggleCircle;
	public Toggle toggleSquare;
	public Toggle toggleHex;

	protected override void Start()
	{
		base.Start();

		SwitchToggle();
	}

	void SwitchToggle()
	{
		// Only values 0 to 2 have toggles, and any other value leaves all three as they are.
		switch (Prefs.selectedFigure)
		{
			case 0:
				toggleCircle.isOn = true;
				break;
			case 1:
				toggleSquare.isOn = true;
				break;
			case 2:
				toggleHex.isOn = true;
				break;
			default:
				break;
		}
	}

	public void OnQuitClick() 
	{
		Close();
	}

	public void OnSelectFigureClick(int id) 
	{
		Prefs.selectedFigure = id;
	}
}
