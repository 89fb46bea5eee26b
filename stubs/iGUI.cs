// Stand-in for the iGUI asset (namespace iGUI): the GUI element classes the iGUICode_* scripts use,
// as components with a label and a style.
using System.Collections.Generic;
using UnityEngine;

namespace iGUI
{
    public class iGUIElement : MonoBehaviour
    {
        public GUIContent label = new GUIContent();
        public GUIStyle style = new GUIStyle();
    }

    public class iGUIButton : iGUIElement
    {
    }

    public class iGUILabel : iGUIElement
    {
    }

    public class iGUIRoot : iGUIElement
    {
    }

    public class iGUIPanel : iGUIElement
    {
    }

    public class iGUIContainer : iGUIElement
    {
    }

    public class iGUISlidePanel : iGUIElement
    {
    }

    public class iGUITextarea : iGUIElement
    {
    }

    public class iGUIScrollView : iGUIElement
    {
    }

    public class iGUIWindow : iGUIElement
    {
    }

    public class iGUIListBox : iGUIElement
    {
        public List<iGUIElement> items = new List<iGUIElement>();
    }
}
