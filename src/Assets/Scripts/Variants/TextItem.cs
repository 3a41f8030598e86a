/*
 * Defines a text item whose tooltip shows its name, its text between divider lines and its sell
 * value; both constructors set the icon and Common rarity before calling DetermineValue.
 */
using UnityEngine;
using System;
[Serializable]
[SerializeAll]
public class TextItem : Item {
	private String _text = "";

	public TextItem(){
		_icon = IconIndex.Text;
		_name = "Text Item";
		_rarity = RarityType.Common;
		_text = "Debug Item";
		this.DetermineValue();
	}

	public TextItem(String name, String text){
		_icon = IconIndex.Text;
		_name = name;
		_text = text;
		_rarity = RarityType.Common;
		this.DetermineValue();
	}

	public override String ToolTip(){
		var toolTip = _name;
		toolTip += "\n----------\n";
		toolTip += _text;
		toolTip += "\n----------\n";
		toolTip += String.Concat("Sell Value: ", _value, " bitcreds");
		return toolTip;
	}

	public override void Main(){}
}
