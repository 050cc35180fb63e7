using System.Drawing;

namespace Utils.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Utils.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap file_cnc_highlight
        {
            get
            {
                object obj = ResourceManager.GetObject("file_cnc_highlight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap file_csv_highlight
        {
            get
            {
                object obj = ResourceManager.GetObject("file_csv_highlight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap file_drill_highlight
        {
            get
            {
                object obj = ResourceManager.GetObject("file_drill_highlight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap file_dxf_highlight
        {
            get
            {
                object obj = ResourceManager.GetObject("file_dxf_highlight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap file_gbr_highlight
        {
            get
            {
                object obj = ResourceManager.GetObject("file_gbr_highlight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap file_gcode_highlight
        {
            get
            {
                object obj = ResourceManager.GetObject("file_gcode_highlight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap file_group_highlight
        {
            get
            {
                object obj = ResourceManager.GetObject("file_group_highlight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap file_hpgl_highlight
        {
            get
            {
                object obj = ResourceManager.GetObject("file_hpgl_highlight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap file_hybmp_highlight
        {
            get
            {
                object obj = ResourceManager.GetObject("file_hybmp_highlight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap file_obj_highlight
        {
            get
            {
                object obj = ResourceManager.GetObject("file_obj_highlight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap file_pcd_highlight
        {
            get
            {
                object obj = ResourceManager.GetObject("file_pcd_highlight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap file_pdf_highlight
        {
            get
            {
                object obj = ResourceManager.GetObject("file_pdf_highlight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap file_project
        {
            get
            {
                object obj = ResourceManager.GetObject("file_project", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap file_project_highlight
        {
            get
            {
                object obj = ResourceManager.GetObject("file_project_highlight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap file_step_highlight
        {
            get
            {
                object obj = ResourceManager.GetObject("file_step_highlight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap file_stl_highlight
        {
            get
            {
                object obj = ResourceManager.GetObject("file_stl_highlight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap file_svg_highlight
        {
            get
            {
                object obj = ResourceManager.GetObject("file_svg_highlight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap file_txt_highlight
        {
            get
            {
                object obj = ResourceManager.GetObject("file_txt_highlight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap new_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("new_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap open_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("open_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
