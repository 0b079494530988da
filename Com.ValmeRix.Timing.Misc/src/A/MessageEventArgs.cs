/*
 * Event arguments carrying one text message, built through HYL.GZ from format and args by the
 * params constructor; ToString returns it unchanged.
 */
using System;

namespace A {
    public class MessageEventArgs : EventArgs, GLL {
        private string message;
        public MessageEventArgs() {
        }
        public MessageEventArgs(string format, params object[] args) {
            this.Message = HYL.GZ(format, args);
        }
        public string Message {
            get { return message; }
            set { message = value; }
        }
        public override string ToString() {
            return Message;
        }
    }
}
