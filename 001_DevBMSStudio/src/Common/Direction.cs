/*
 * A two-value marker where Send is the zero value and Received follows.
 */
namespace DevBMSStudio.Common
{
    public enum Direction { Send, Received }
  
}
