/*
 * Request body with a single lower-case text field, data.
 */
namespace ObroTra.Models
{
  public  class ProxyRequest
    {
        public string data { get; set; }
    }
}
