/*
 * Joystick button bindings for drift, speed, brakes and start. Field defaults match Set1P, and
 * Set2P moves each binding to the same button number on the second joystick.
 */
using UnityEngine;

public class KeyData
{
	public void Set1P()
	{
		LDrift = KeyCode.Joystick1Button4;
		RDrift = KeyCode.Joystick1Button5;
		
		SpeedUp = KeyCode.Joystick1Button0;
		Breake = KeyCode.Joystick1Button1;
		EBreake = KeyCode.Joystick1Button3;
		
		StartKey = KeyCode.Joystick1Button6;
	}
	public void Set2P()
	{
		LDrift = KeyCode.Joystick2Button4;
		RDrift = KeyCode.Joystick2Button5;
		
		SpeedUp = KeyCode.Joystick2Button0;
		Breake = KeyCode.Joystick2Button1;
		EBreake = KeyCode.Joystick2Button3;
		
		StartKey = KeyCode.Joystick2Button6;
	}
	public KeyCode LDrift = KeyCode.Joystick1Button4;
	public KeyCode RDrift = KeyCode.Joystick1Button5;
	
	public KeyCode SpeedUp = KeyCode.Joystick1Button0;
	public KeyCode Breake = KeyCode.Joystick1Button1;
	public KeyCode EBreake = KeyCode.Joystick1Button3;
	
	public KeyCode StartKey = KeyCode.Joystick1Button6;
}
