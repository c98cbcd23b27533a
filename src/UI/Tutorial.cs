namespace PixelRun.UI
{
	using System;
	using I2.Loc;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Asks for the move of a control type and raises OnCompleted when the player makes it.
	/// </summary>
	public class Tutorial : Window
	{
		#region Parameters

		[SerializeField]
		private Text _label;

		private ControlType _controlType;

		#endregion

		#region Events

		public Action OnCompleted;

		#endregion

		#region Properties

		public ControlType ControlType
		{
			get { return _controlType; }
			set
			{
				_controlType = value;
				_label.text = ScriptLocalization.Get(_controlType.ToString());
			}
		}

		#endregion

		#region Methods

		public void OnMove(ControlType move)
		{
			if(move == _controlType && OnCompleted != null)
			{
				OnCompleted();
			}
		}

		#endregion
	}
}
