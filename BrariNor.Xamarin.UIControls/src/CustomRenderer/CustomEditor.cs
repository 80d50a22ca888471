/*
 * Plain Editor subclass that CustomEditorRenderer is registered to render.
 */
using Xamarin.Forms;

namespace LorleVo.CustomRenderer
{
    public class CustomEditor: Editor
    {
        public CustomEditor()
        {

        }
    }
}
