/*
 * Holds the text of one petition (title, body, two options, and their consequences and benefits)
 * as strings that start out empty.
 */
namespace Rulership
{
    public class Petition
    {
        public string title = "";
        public string text = "";
        public string option1 = "";
        public string option2 = "";
        public string consequence1 = "";
        public string consequence2 = "";
        public string benefit1 = "";
        public string benefit2 = "";
    }
}
