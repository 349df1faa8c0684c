/*
 * Pairs display text with a token string, both set by the constructor.
 */
namespace ObdaNo.Models
{
    public class LinkItem
    {
        public string Text { get; set; }
        public string Token { get; set; }

        public LinkItem(string text, string token)
        {
            Text = text;
            Token = token;
        }
    }
}
