// Stand-in for Office's smart-document interfaces (Microsoft.Office.Interop.SmartTag): the members that
// the add-ins implement, and the property bag that Office hands to them. Not Office's code.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.SmartTag
{
	/// <summary>
	/// Only four control types are declared here. Office's C_TYPE also has values such as
	/// C_TYPE_BUTTON, C_TYPE_CHECKBOX and C_TYPE_TEXTBOX.
	/// </summary>
	public enum C_TYPE { C_TYPE_LINK = 1, C_TYPE_HELP = 2, C_TYPE_IMAGE = 7, C_TYPE_COMBO = 11 }

	public interface ISmartDocProperties
	{
		void Write(string Key, string Value);
	}

	/// <summary>The property bag of one task pane control.</summary>
	public class SmartDocProperties : ISmartDocProperties
	{
		public Dictionary<string, string> Valori = new Dictionary<string, string>();
		public void Write(string Key, string Value) { Valori[Key] = Value; }
	}

	public interface ISmartDocument
	{
		void SmartDocInitialize(string ApplicationName, object Document, string SolutionPath, string SolutionRegKeyRoot);
		int SmartDocXmlTypeCount { get; }
		string get_SmartDocXmlTypeName(int XMLTypeID);
		string get_SmartDocXmlTypeCaption(int XMLTypeID, int LocaleID);
		int get_ControlCount(string XMLTypeName);
		int get_ControlID(string XMLTypeName, int ControlIndex);
		string get_ControlNameFromID(int ControlID);
		string get_ControlCaptionFromID(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target);
		C_TYPE get_ControlTypeFromID(int ControlID, string ApplicationName, int LocaleID);
		void PopulateActiveXProps(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, ISmartDocProperties Props, ISmartDocProperties ActiveXPropBag);
		void PopulateCheckbox(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, ISmartDocProperties Props, ref bool Checked);
		void PopulateDocumentFragment(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, ISmartDocProperties Props, ref string DocumentFragment);
		void PopulateHelpContent(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, ISmartDocProperties Props, ref string Content);
		void PopulateImage(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, ISmartDocProperties Props, ref string ImageSrc);
		void PopulateListOrComboContent(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, ISmartDocProperties Props, ref Array List, ref int Count, ref int InitialSelected);
		void PopulateOther(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, ISmartDocProperties Props);
		void PopulateRadioGroup(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, ISmartDocProperties Props, ref Array List, ref int Count, ref int InitialSelected);
		void PopulateTextboxContent(int ControlID, string ApplicationName, int LocaleID, string Text, string Xml, object Target, ISmartDocProperties Props, ref string Value);
		void ImageClick(int ControlID, string ApplicationName, object Target, string Text, string Xml, int LocaleID, int XCoordinate, int YCoordinate);
		void InvokeControl(int ControlID, string ApplicationName, object Target, string Text, string Xml, int LocaleID);
		void OnCheckboxChange(int ControlID, object Target, bool Checked);
		void OnListOrComboSelectChange(int ControlID, object Target, int Selected, string Value);
		void OnRadioGroupSelectChange(int ControlID, object Target, int Selected, string Value);
		void OnTextboxContentChange(int ControlID, object Target, string Value);
		void OnPaneUpdateComplete(object Document);
	}
}
