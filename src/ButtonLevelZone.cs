/*
 * Adds one key pattern to ButtonSimple: formatting it with "level1_1" gives "level1_1_unlocked".
 */
using UnityEngine;

public class ButtonLevelZone : ButtonSimple 
{
	//ключ PlayerPrefs флага открытия уровня, {0} - имя уровня
	public static readonly string PROF_KEY = "{0}_unlocked";
}
