/*
 * Event argument that carries one BccRecipientInfoModel to handlers; the constructor sets it, and
 * the public setter can replace it.
 */
using System;


namespace ObdaNo.Models
{
    public class BccRecipientInfoEventArgs : EventArgs
    {
        public BccRecipientInfoModel BccRecipientInfoModel { get; set; }
        public BccRecipientInfoEventArgs(BccRecipientInfoModel bccRecipientInfoModel)
        {
            BccRecipientInfoModel = bccRecipientInfoModel;
        }
    }
}
