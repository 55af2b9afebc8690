/*
 * Pairs a copercode with a cemail string. Both start null.
 */
namespace Focus.Entity
{
    public class PersonAndMail
    {
        public string copercode { get; set; }

        public string cemail { get; set; }
    }
}
