/*
 * Holds delegate types for plain notifications and menu button clicks.
 */
using MagicMove.Enums;

namespace MagicMove.Utils
{
    public class Events
    {
        public Events()
        {

        }

        //--- Events ---//
        public delegate void Notify();
        /// <summary>
        /// Handlers receive the clicked menu option.
        /// </summary>
        public delegate void OnMenuButtonClick(MenuOptionsEnum button);
    }
}
