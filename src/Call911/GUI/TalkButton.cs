/*
 * Shows one conversation option as a button, shortening long text, and passes a click on to the
 * talk panel with its element.
 */
namespace Call911.GUI
{
	using Call911.Report;
	using System;
	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.UI;

	public class TalkButton : MonoBehaviour
	{
		private TalkDetailsPanel talkPanel;

		private ConversationElement element;

		private char[] delims = new char[]
		{
			' ',
			',',
			'.',
			'\n'
		};

		public Text text;

		public void setOption(ConversationElement ce, TalkDetailsPanel tdp)
		{
			this.element = ce;
			this.text.text = ce.getButtonText();
			if (this.text.text.Length > 100)
			{
				// Text over 100 characters is cut at the last space, comma, period or newline
				// after position 70, then marked " [...]". For example, if that delimiter is 20
				// characters past 70, 90 characters are kept. If there is none, the -1 result
				// leaves 69.
				this.text.text = ce.getButtonText().Substring(0, ce.getButtonText().Substring(70).LastIndexOfAny(this.delims) + 70) + " [...]";
			}
			this.talkPanel = tdp;
			base.GetComponent<Button>().onClick.AddListener(this.optionChosen);
		}

		public ConversationElement getElement()
		{
			return this.element;
		}

		public void optionChosen()
		{
			this.talkPanel.optionChosen(this.element);
		}
	}
}
