/*
 * Declares a Form subclass that adds no controls, fields or behaviour.
 */
using System.Windows.Forms;

namespace MainProgram
{
    public class Frm1 : Form    //放大图片的窗体, 外观由picformgb设置
    {
    }
}
