/*
 * Declares IUIFragment, whose one method UpdateTimerValue accepts any number of untyped arguments.
 */
namespace TheUI.SRC.UI
{
    public interface IUIFragment
    {
        void UpdateTimerValue(params object[] args);
    }
}
