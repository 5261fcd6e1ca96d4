/*
 * Base class for settings objects that persist their public properties as an XML file. The file
 * lives under a "Tenant" folder, either in CommonProgramFiles or beside the entry assembly, as
 * FromCommons chooses. Load deserializes the file into a new instance of the runtime subclass
 * through XmlHelper and copies each property back onto this instance. Save serializes this
 * instance and rewrites the file from scratch. Both methods use the same path rules, so a subclass
 * saved with one FromCommons value must be loaded with the same value.
 */
using System;
using System.IO;
using System.Reflection;
using System.Web;
using System.Xml.Linq;
using FenteDex.Library.DataObjects.Config;
using FenteDex.Library.Helpers;

namespace FenteDex.Library.BaseObjects
{
    public class SettingsBase
    {
        #region Variáveis Privadas

        const string APPLICATION_NAME = "Tenant";
        /// <summary>
        /// File name rule: the first AssemblyProductAttribute's Product plus ".settings" wins.
        /// Otherwise an assembly named "A.B.C" gives "A.B.settings", while "A.B" or "A" keep the
        /// whole name, e.g. "A.B.settings".
        /// </summary>
        private string ApplicationName
        {
            get
            {
                var assembly = GetEntryAssembly();
                var attrs = assembly.GetCustomAttributes(true);
                foreach (var a in attrs)
                    if (a is AssemblyProductAttribute apa)
                        return apa.Product + ".settings";

                string[] parts = assembly.GetName().Name.Split('.');
                return parts.Length > 2 ? parts[0] + "." + parts[1] + ".settings" : assembly.GetName().Name + ".settings";
            }
        }

        #endregion

        #region Propriedades

        /// <summary>
        /// True para carregar o Config da pasta CommonProgramFiles.
        /// </summary>
        public bool FromCommons { get; set; }

        #endregion

        #region Construtores

        /// <summary>
        /// Construtor da SettingBase.
        /// </summary>
        /// <param name="fromCommons">true se a pasta do AppConfigs deve ser em Commons</param>
        protected SettingsBase(bool fromCommons = false)
        {
            FromCommons = fromCommons;
        }

        #endregion

        #region Métodos

        /// <summary>
        /// With no entry assembly, as under ASP.NET hosting, this falls back to the assembly that
        /// declares the web application's base type. That fallback needs a current HttpContext and
        /// throws NullReferenceException without one.
        /// </summary>
        private static Assembly GetEntryAssembly() =>
            Assembly.GetEntryAssembly() ?? HttpContext.Current.ApplicationInstance.GetType().BaseType.Assembly;

        /// <summary>
        /// Carrega o AppConfig.
        /// </summary>
        /// <returns>A própria instância, carregada se o arquivo existir.</returns>
        public virtual SettingsBase Load()
        {
            var assembly = GetEntryAssembly();
            // Example: FromCommons false with the entry assembly in C:\app and product "X" gives
            // C:\app\Tenant\X.settings.
            string basePath = Path.Combine(this.FromCommons ? Environment.GetEnvironmentVariable("CommonProgramFiles") : Path.GetDirectoryName(assembly.Location), APPLICATION_NAME, ApplicationName);

            // A missing file leaves every property at its current value and still returns this
            // instance.
            if (!File.Exists(basePath))
                return this;

            var obj = XmlHelper.UnSerializer(XElement.Load(basePath).ToString(), GetType());
            // Copies each property by name from the deserialized copy onto this instance. Callers
            // keep their reference and see the loaded values.
            foreach (var i in obj.GetType().GetProperties())
                GetType().GetProperty(i.Name).SetValue(this, i.GetValue(obj, null), null);

            return this;
        }

        /// <summary>
        /// Salva as mudanças no config.
        /// </summary>
        public virtual SettingsBase Save()
        {
            var assembly = GetEntryAssembly();
            string basePath = FromCommons ? Environment.GetEnvironmentVariable("CommonProgramFiles") : Path.GetDirectoryName(assembly.Location);
            string xml = XmlHelper.DoSerializer(this, string.Empty);

            var fi = new FileInfo(Path.Combine(basePath, APPLICATION_NAME, ApplicationName));

            // Creates the Tenant folder on first save, so writing the file does not fail on a
            // missing directory.
            if (!fi.Directory.Exists)
                fi.Directory.Create();
            // Deletes any existing file so the save fully replaces it.
            if (fi.Exists)
                fi.Delete();

            var doc = new XDocument(new XDeclaration("1.0", "UTF-8", string.Empty));
            doc.Add(XElement.Parse(xml));
            // DisableFormatting writes the XML without indentation, after a UTF-8 version 1.0
            // declaration.
            doc.Save(Path.Combine(fi.FullName), SaveOptions.DisableFormatting);

            return this;
        }

        #endregion
    }
}
