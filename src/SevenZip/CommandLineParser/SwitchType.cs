/*
 * Five kinds of command-line switch, named by what follows the switch.
 */
namespace SevenZip.CommandLineParser
{
  public enum SwitchType
  {
    Simple,
    PostMinus,
    LimitedPostString,
    UnLimitedPostString,
    PostChar
  };
}
