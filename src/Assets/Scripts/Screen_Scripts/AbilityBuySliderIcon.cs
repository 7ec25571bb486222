/*
 * A Button subclass that adds no members or behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityBuySliderIcon : Button {
}
