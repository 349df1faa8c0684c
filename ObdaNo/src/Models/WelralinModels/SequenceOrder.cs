/*
 * Pairs recipient ids with sequence numbers; SequenceOrder wraps an array of these pairs.
 */
namespace ObdaNo.Models.WelralinModels
{
    using System;

    public class SequenceItem
    {
        public Guid RecipientId { get; set; }

        public int SequenceNumber { get; set; }
    }

    public class SequenceOrder
    {
        public SequenceItem[] SigningSequenceItems { get; set; }
    }
}
