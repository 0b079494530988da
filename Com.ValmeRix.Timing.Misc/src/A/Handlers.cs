/*
 * Delegate types for callbacks taking a sender, optionally with variable arguments.
 */
namespace A {
    public class Handlers {
        public delegate void Sender_Handler(object sender);

        public delegate void Sender_Args_Handler(object sender, params object[] args);
    }
}
