/*
 * Produces the fixed list of twelve question-and-answer pairs, taking every text from the app
 * resources. GetList makes new objects on every call, so the returned list can be changed freely
 * without affecting later calls.
 */
using System.Collections.Generic;

namespace ObroTra.Models
{
    public class FAQ
    {
        public string Question { get; set; }
        public string Answer { get; set; }

        /// <summary>
        /// Each question is paired with the answer of the same number, FAQ_Q1 with FAQ_A1 through
        /// FAQ_Q12 with FAQ_A12, and list order follows that numbering, so index 0 holds the first
        /// pair and index 11 the last. Adding a pair means adding both resource entries and one
        /// line here.
        /// </summary>
        public static List<FAQ> GetList()
        {
            var list = new List<FAQ>();
            list.Add(new FAQ() { Question = Resources.AppResources.FAQ_Q1, Answer = Resources.AppResources.FAQ_A1 });
            list.Add(new FAQ() { Question = Resources.AppResources.FAQ_Q2, Answer = Resources.AppResources.FAQ_A2 });
            list.Add(new FAQ() { Question = Resources.AppResources.FAQ_Q3, Answer = Resources.AppResources.FAQ_A3 });
            list.Add(new FAQ() { Question = Resources.AppResources.FAQ_Q4, Answer = Resources.AppResources.FAQ_A4 });
            list.Add(new FAQ() { Question = Resources.AppResources.FAQ_Q5, Answer = Resources.AppResources.FAQ_A5 });
            list.Add(new FAQ() { Question = Resources.AppResources.FAQ_Q6, Answer = Resources.AppResources.FAQ_A6 });
            list.Add(new FAQ() { Question = Resources.AppResources.FAQ_Q7, Answer = Resources.AppResources.FAQ_A7 });
            list.Add(new FAQ() { Question = Resources.AppResources.FAQ_Q8, Answer = Resources.AppResources.FAQ_A8 });
            list.Add(new FAQ() { Question = Resources.AppResources.FAQ_Q9, Answer = Resources.AppResources.FAQ_A9 });
            list.Add(new FAQ() { Question = Resources.AppResources.FAQ_Q10, Answer = Resources.AppResources.FAQ_A10 });
            list.Add(new FAQ() { Question = Resources.AppResources.FAQ_Q11, Answer = Resources.AppResources.FAQ_A11 });
            list.Add(new FAQ() { Question = Resources.AppResources.FAQ_Q12, Answer = Resources.AppResources.FAQ_A12 });
            return list;
        }
    }
}
