/*
 * Exposes server registration data, paths, scheme statistics and license limits as read-only
 * properties, grouped and captioned by Category and DisplayName attributes for property-grid style
 * display. Registration values come from static build-configuration classes. Directory, statistics
 * and license values are read from the IDesignCore given to the constructor on every get. Nested
 * entries are wrapped in small classes marked with ExtendedConverter, whose ToString gives a
 * one-line summary. ConstraintFormatter shows MaxValue limits as "Без ограничений" and other
 * values as plain strings.
 */
using System;
using MasterOpc;
using MasterOpc.Engine;
using INSATSystem.Library;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using DisplayNameAttribute = INSATSystem.Library.DisplayNameAttribute;

namespace MasterOpc_Gui
{
    public interface ILoggable
    {
        bool IsEnableLogging { get;}
    }

    public class ServerInfo
    {
        /// <summary>
        /// Stored unchecked by the constructor, so a null core fails only when a property that uses
        /// it is read.
        /// </summary>
        IDesignCore core;
        public ServerInfo(IDesignCore core)
        {
            this.core = core;
        }

        [DisplayName("Включено ли логирование")]
        public bool IsEnableLogging
        {
            // Does not touch the core, so it is answered even without one.
            get { return MasterOpc_BuildConfig_Defaults.IsEnableLogging; }
        }

        [Category("Регистрация. Data access (Da)")]
        [DisplayName("Da. Название")]
        public string DaServerName
        {
            get { return MasterOpc_BuildConfig.DaServer_Name; }
        }

        [Category("Регистрация. Data access (Da)")]
        [DisplayName("Da. ProgId")]
        public string DaServerProgId
        {
            get { return MasterOpc_BuildConfig.DaServer_ProgId; }
        }

        [Category("Регистрация. Data access (Da)")]
        [DisplayName("Da. Clsid")]
        public Guid DaServerClsid
        {
            get { return MasterOpc_BuildConfig.Clsid_DaServer; }
        }

        [Category("Регистрация. Общие (Dcom)")]
        [DisplayName("Dcom. Название")]
        public string ServerName
        {
            get { return MasterOpc_BuildConfig.Server_Name; }
        }

        [Category("Регистрация. Общие (Dcom)")]
        [DisplayName("Dcom. Clsid")]
        public Guid ServerClsid
        {
            get { return MasterOpc_BuildConfig.Clsid_Server; }
        }

        [Category("Общие")]
        [DisplayName("Путь к папке с настройками")]
        public string ConfigDirectory
        {
            get { return core.Config.ConfigDirectory; }
        }

        [Category("Общие")]
        [DisplayName("Путь к серверу")]
        public string ServerDirectory
        {
            // The directory of the running executable, which may differ from ConfigDirectory.
            get { return Application.StartupPath; }
        }

        [Category("Статистика")]
        [DisplayName("Кол-во элементов")]
        public int SchemeElementCount
        {
            get 
            {
                // Failures are written to the trace and then rethrown unchanged, so the caller
                // still gets the original exception.
                try
                {
                    return core.SchemeStatInfo.ElementCount;
                }
                catch (Exception ex)
                {
                    PrilaNo.Diagnostics.TraceHlp.WriteException(ex);
                    throw;
                }
            }
        }

        [TypeConverter(typeof(ExtendedConverter))]
        public class SchemeCategoryInfo
        {
            ISchemeCategoryStatInfo categoryInfo;
            /// <summary>
            /// Holds the category info and reads it again on each property get.
            /// </summary>
            public SchemeCategoryInfo(ISchemeCategoryStatInfo categoryInfo)
            {
                this.categoryInfo = categoryInfo;
            }
            [DisplayName("Категория")]
            public string DisplayName
            {
                // For display name "Signals" and name "sig" this gives "Signals(sig)", with no
                // space before the parenthesis, unlike the license captions.
                get { return String.Format("{0}({1})", categoryInfo.DisplayName, categoryInfo.Name); }
            }
            [DisplayName("Кол-во элементов")]
            public int Count
            {
                get { return categoryInfo.Count; }
            }

            public override string ToString()
            {
                // Summary line such as "Signals(sig): 12".
                return String.Format("{0}: {1}", DisplayName, categoryInfo.Count);
            }

        }

        [Category("Статистика")]
        [DisplayName("Кол-во элементов по категориям")]
        public SchemeCategoryInfo[] SchemeCategories
        {
            get 
            {
                try
                {
                    // Each category becomes its own wrapped entry in a typed array; an empty
                    // category set gives an empty array.
                    ArrayList list = new ArrayList();

                    foreach (ISchemeCategoryStatInfo item in core.SchemeStatInfo.Categories)
                    {
                        list.Add(new SchemeCategoryInfo(item));
                    }

                    return (SchemeCategoryInfo[])list.ToArray(typeof(SchemeCategoryInfo));
                }
                catch (Exception ex)
                {
                    PrilaNo.Diagnostics.TraceHlp.WriteException(ex);
                    throw;
                }

            }
        }

        /// <summary>
        /// Unlike the statistics properties, errors here propagate without being traced first.
        /// </summary>
        [Category("Лицензирование")]
        [DisplayName("Лицензии")]
        public LicenseConstraint[] Constraints
        {
            get
            {
                ArrayList list = new ArrayList();

                foreach (ILicenseConstraint cnst in core.LicenseConstraints.Licences)
                {
                    list.Add(new LicenseConstraint(cnst));
                }

                return (LicenseConstraint[])list.ToArray(typeof(LicenseConstraint));
            }
        }
    }

    [TypeConverter(typeof(ExtendedConverter))]
    public class LicenseConstraint 
    {
        ILicenseConstraint constraint;
        /// <summary>
        /// Every limit below goes through ConstraintFormatter, so an unlimited value shows as text
        /// rather than as a MaxValue.
        /// </summary>
        public LicenseConstraint(ILicenseConstraint constraint)
        {
            this.constraint = constraint;
        }

        [DisplayName("Драйвер")]
        public string Driver
        {
            // For example "Driver A (drvA)", with a space before the parenthesis.
            get { return String.Format("{0} ({1})", constraint.DriverDisplayName, constraint.DriverName); }
        }

        [DisplayName("Дата истекания лицензии")]
        public string ExpireDate
        {
            // ToShortDateString follows the current culture's short date pattern.
            get { return ConstraintFormatter.ToString(constraint.ExpireDate); }
        }


        [DisplayName("Длительность непрерывной работы в runtime-е")]
        public string RuntimeInterval
        {
            get { return ConstraintFormatter.ToString(constraint.RuntimeInterval); }
        }

        [DisplayName("Кол-во элементов конфигурации")]
        public string SchemeElementCount
        {
            get { return ConstraintFormatter.ToString(constraint.SchemeElementCount); }
        }

        [TypeConverter(typeof(ExtendedConverter))]
        public class CategoryConstraint
        {
            ILicenseConstraintBySchemeCategory constraint;
            public CategoryConstraint(ILicenseConstraintBySchemeCategory constraint)
            {
                this.constraint = constraint;
            }

            [DisplayName("Категория")]
            public string Category
            {
                get { return String.Format("{0} ({1})", constraint.DisplayName, constraint.Name); }
            }

            [DisplayName("Кол-во элементов")]
            public string ElementCount
            {
                get { return ConstraintFormatter.ToString(constraint.ElementCount); } 
            }

            public override string ToString()
            {
                return String.Format("{0}: {1}", Category, ElementCount);
            }
        }

        [DisplayName("Ограничения по категориям элементов")]
        public CategoryConstraint[] SchemeCategories
        {
            get
            {
                ArrayList list = new ArrayList();

                // Each per-category limit is wrapped so that it shows as its own entry with its
                // own summary line.
                foreach (ILicenseConstraintBySchemeCategory cnst in constraint.SchemeCategories)
                {
                    list.Add(new CategoryConstraint(cnst));
                }

                return (CategoryConstraint[])list.ToArray(typeof(CategoryConstraint));
            }
        }

        /// <summary>
        /// The summary uses the constraint's own display name, not the driver caption.
        /// </summary>
        public override string ToString()
        {
            return constraint.DisplayName;
        }
    }

    /// <summary>
    /// Each overload treats its type's MaxValue as the unlimited marker and prints any other value
    /// in its default string form.
    /// </summary>
    public class ConstraintFormatter
    {
        public static string ToString(DateTime time)
        {
            // The comparison is exact, so a date just below MaxValue is still printed as a date.
            if (time == DateTime.MaxValue)
                return "Без ограничений";
            else
                return time.ToShortDateString();
        }

        public static string ToString(TimeSpan time)
        {
            // TimeSpan.ToString gives d.hh:mm:ss, for example 1.02:03:04 for one day, two hours,
            // three minutes and four seconds.
            if (time == TimeSpan.MaxValue)
                return "Без ограничений";
            else
                return time.ToString();
        }

        public static string ToString(int count)
        {
            // A real count of 2147483647 is shown as unlimited as well.
            if (count == int.MaxValue)
                return "Без ограничений";
            else
                return count.ToString();
        }
        
    }
}
