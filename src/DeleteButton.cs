/*
 * A button type that adds nothing to the inherited CustomButton behavior.
 */
using Xamarin.Forms;

namespace MelbeRen
{
    public class DeleteButton : CustomButton
    {
        public DeleteButton() : base ()
        {
        }
    }
}
