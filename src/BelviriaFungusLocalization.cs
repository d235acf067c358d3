/*
 * Translates Fungus Say commands at start. Init walks every Block component on this GameObject and
 * replaces each Say command's text with the translation looked up by that text.
 */
using UnityEngine;
using System;
using System.Reflection;

public class BelviriaFungusLocalization : MonoBehaviour 
{
	public Fungus.Flowchart flowchart;

	void Start()
	{
		Init ();
	}

	public void Init()
	{
		var blocks = GetComponents<Fungus.Block> ();

		// Loop through commands in each block
		for (int j = 0, jMax = blocks.Length; j < jMax; j++)
		{
			var block = blocks [j];

			for (int i = 0, max = block.CommandList.Count; i < max; i++) 
			{
				var command = block.CommandList [i];

				// Get Command INFO
				System.Object[] attrs = command.GetType().GetCustomAttributes(typeof(Fungus.CommandInfoAttribute), false);
				foreach (System.Object attr in attrs) 
				{
					Fungus.CommandInfoAttribute commandInfoAttr = attr as Fungus.CommandInfoAttribute;
					if (commandInfoAttr != null) 
					{
						if (commandInfoAttr.Category == "Narrative" && commandInfoAttr.CommandName == "Say") 
						{
							Fungus.Say sayDialog = command as Fungus.Say;

							// The trimmed original text is the lookup id in the "DIALOGUES" table,
							// so lines are matched on the authored text without surrounding
							// whitespace.
							sayDialog.SetStandardText(HinolanguageMgr.core.GetTranslateFromID (sayDialog.GetStandardText ().Trim (), "DIALOGUES", false));
						}
					}
				}
			}	
		}
	}
}
