/*
 * A list of quotes, each a statement and author; the constructors start them empty rather than
 * null.
 */
using System.Collections.Generic;

namespace BallDrop
{
    public class QuoteCollection
    {
        public List<Quote> Quotes;

        public QuoteCollection()
        {
            Quotes = new List<Quote>();
        }
    }

    public class Quote
    {
        public string Statement;
        public string Author;

        public Quote()
        {
            Statement = "";
            Author = "";
        }
    }
}
