/*
 * Response shapes: one holds a success flag, message and token, all as text; the other holds a
 * single return value.
 */
namespace ObroTra.Models
{
    public class ProxyResponse
    {
        public string success { get; set; }
        public string message { get; set; }
        public string token { get; set; }
    }

    public class CodeUnitResponse
    {
        public string return_value { get; set; }
    }
}
