/*
 * Kinds of content element, from title and description to plugin.
 */
using System.Windows.Forms;
using Microsoft.Office.Interop.PowerPoint;


namespace GLview3DPluginAddins
{
  public enum elementTypeEnum
  {
    title,
    description,
    fieldValue,
    picture,
    table,
    chart,
    plugin
  }


}
