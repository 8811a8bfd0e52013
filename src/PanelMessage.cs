/*
 * A story message box: Story instantiates it and fills it through Init, and the close handler
 * destroys its whole object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelMessage : MonoBehaviour 
{
	public Text text_caption;
	public Text text_description;

	public void Init(string _caption, string _description)
	{
		text_caption.text = _caption;
		text_description.text = _description;
	}

	public void Colse()
	{
		Object.Destroy(this.gameObject);
	}
}
