/*
 * Creates the login context as soon as this root object wakes, which starts the login module.
 */
namespace CellWar
{
    public class LoginEntry : BelriLix.ContextRoot
    {
        private void Awake()
        {
            context = new LoginContext(this);
        }
    }
}
