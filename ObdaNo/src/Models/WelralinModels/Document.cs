/*
 * A document with an id, a name, a MIME type and its data held as a string.
 */
using System;

namespace ObdaNo.Models.WelralinModels
{
    public class Document
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Data { get; set; }
        public string MimeType { get; set; }
    }
}
