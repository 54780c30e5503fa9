/*
 * Drives the Rastr calculation engine and its TI component as late-bound COM objects. CreateRastr
 * and CreateTI create the instances and store them in private fields. The other methods check
 * those fields and then call members by name through reflection. Most methods return 1 on success
 * and a negative code otherwise, and write any caught exception to Trace. Call CreateRastr before
 * NewFile, Load, Save, RastrMethod or SetKZData. RCOS needs CreateTI, and it passes the Rastr
 * object along, so call both.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using ASTRALib;
namespace Sheet.Report
{
    public class _RastrHelper
    {


        #region Переменные и перемеры

        /// <summary>
        /// Holds the COM instance from CreateRastr. It stays null until that call succeeds.
        /// </summary>
        private object m_RastrObj;
        private object m_TIObj;

        /// <summary>
        /// These types are resolved from the fixed CLSIDs when the object is built. CreateRastr and
        /// CreateTI replace them with a ProgID lookup unless they are passed false.
        /// </summary>
        public System.Type Type_Rastr = System.Type.GetTypeFromCLSID(new Guid(WORD_CLSID_RASTR));
        public System.Type Type_TI = System.Type.GetTypeFromCLSID(new Guid(WORD_CLSID_TI));
        public System.Type Type_BarsMDP = System.Type.GetTypeFromCLSID(new Guid(WORD_CLSID_BarsMDP));
        private const string WORD_CLSID_RASTR = "{EFC5E4AD-A3DD-11D3-B73F-00500454CF3F}";


        private const string WORD_CLSID_TI = "{43BF66B0-4B1C-4ED3-8951-5D528FE4BDFC}";
        private const string WORD_CLSID_BarsMDP = "{B4B0945D-CF16-4A3C-B02D-8E2F7B5B9DF8}";
        #endregion

        #region Публичные Методы


        /// <summary>
        /// With the default true, a missing ProgID throws instead of returning a code. With false,
        /// the instance is made from the CLSID type set at construction.
        /// </summary>
        public int CreateRastr(bool blGetClsid = true)
        {
            if (blGetClsid)
            {
                Type_Rastr = System.Type.GetTypeFromProgID("astra.rastr");
                if (Type_Rastr == null)
                {
                    throw new Exception("COM Class Object \"astra.rastr\" was not found or not registered in the system");
                }
                else
                    m_RastrObj = Activator.CreateInstance(Type_Rastr);
            }
            else
            {
                m_RastrObj = Activator.CreateInstance(Type_Rastr);
            }
            if (null == m_RastrObj)
                return -2;
            return 1;
        }

        /// <summary>
        /// Same pattern as CreateRastr, using the "Rastr.TI" ProgID and the m_TIObj field.
        /// </summary>
        public int CreateTI(bool blGetClsid = true)
        {
            if (blGetClsid)
            {
                Type_TI = System.Type.GetTypeFromProgID("Rastr.TI");
                if (Type_TI == null)
                {
                    throw new Exception("COM Class Object \"Rastr.TI\" was not found or not registered in the system");
                }
                else
                {
                    m_TIObj = Activator.CreateInstance(Type_TI);
                }
            }
            else
            {
                m_TIObj = Activator.CreateInstance(Type_TI);
            }

            if (null == m_TIObj)
                return -2;
            return 1;
        }

        public Object GetRastrObj()
        {
            return m_RastrObj;
        }
        public Object GetTIObj()
        {
            return m_TIObj;
        }

        /// <summary>
        /// Reads the 32-bit registry view of HKLM. It returns "" when the key or its value is
        /// missing.
        /// </summary>
        private string InstallPath()
        {
            string RespondStr = "";
            var myKey = Registry.LocalMachine.OpenSubKey("Software\\WOW6432Node\\RastrWin3", false);
            if (myKey != null)
            {
                RespondStr = myKey.GetValue("InstallPath", "").ToString();
                myKey.Close();
            }

            return RespondStr;
        }

        /// <summary>
        /// Builds the template path under the install folder, for example "C:\Programs" and "t.rg2"
        /// give "C:\Programs\RastrWin3\SHABLON\t.rg2". full_path is set before the COM call, so the
        /// caller still sees the attempted path when the call fails (-2). It stays "" when there is
        /// no Rastr object (-1).
        /// </summary>
        public int NewFile(string Templ, out string full_path)
        {
            full_path = "";
            try
            {
                if (null == m_RastrObj)
                    return -1;

                object[] myArray = new object[1];
                full_path = InstallPath() + "\\RastrWin3\\SHABLON\\" + Templ;
                myArray[0] = full_path;
                Type_Rastr.InvokeMember("NewFile",
                               BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public,
                               null, m_RastrObj,
                               myArray);


            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
                return -2;
            }
            return 1;
        }


        /// <summary>
        /// Returns -1 without a Rastr object, -2 when pchFile does not exist, -3 when the COM call
        /// throws, and 1 otherwise. kod, the file and the template are passed to "Load" in that
        /// order.
        /// </summary>
        public int Load(int kod, string pchFile, string pchTempl)
        {
            try
            {
                if (null == m_RastrObj)
                    return -1;
                if (!File.Exists(pchFile))
                    return -2;



                object[] myArray = new object[3];
                myArray[0] = kod;
                myArray[1] = pchFile;
                myArray[2] = pchTempl;
                Type_Rastr.InvokeMember("Load",
                               BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public,
                               null, m_RastrObj,
                               myArray);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
                return -3;
            }
            return 1;
        }

        /// <summary>
        /// Unlike Load, the target file is not checked for existence.
        /// </summary>
        public int Save(string pchFile, string pchTempl)
        {
            try
            {
                if (null == m_RastrObj)
                    return -1;

                object[] myArray = new object[2];
                myArray[0] = pchFile;
                myArray[1] = pchTempl;
                Type_Rastr.InvokeMember("Save",
                               BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public,
                               null, m_RastrObj,
                               myArray);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
                return -2;
            }
            return 1;
        }


        /// <summary>
        /// Only the TI object is checked. The Rastr object is handed over as the single argument,
        /// whatever its state.
        /// </summary>
        public int RCOS()
        {
            try
            {
                if (null == m_TIObj)
                    return -1;

                object[] myArray = new object[1];
                myArray[0] = m_RastrObj;
                Type_TI.InvokeMember("RCOS",
                               BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public,
                               null, m_TIObj,
                               myArray);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
                return -2;
            }
            return 1;
        }


        /// <summary>
        /// Calls any Rastr member by name, with arguments in COM order. The member's return value
        /// is discarded, so only success or failure is reported.
        /// </summary>
        public int RastrMethod(string MethodName, object[] _args)
        {
            try
            {
                if (null == m_RastrObj)
                    return -1;

                Type_Rastr.InvokeMember(
                               MethodName,
                               BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public,
                               null, m_RastrObj,

                               _args);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
                return -2;
            }
            return 1;
        }


        /// <summary>
        /// Works on any type and instance, and converts the result to int. A member with no return
        /// value yields null, which Convert.ToInt32 turns into 0. A real result of -1 or -2 cannot
        /// be told apart from the error codes.
        /// </summary>
        public int Method(Type _Type, Object _Obj, string MethodName, object[] _args)
        {
            int RespondInt = 0;
            try
            {
                if (null == _Obj)
                    return -1;

                RespondInt = Convert.ToInt32(_Type.InvokeMember(
                               MethodName,
                               BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public,
                               null, _Obj,

                               _args));
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
                return -2;
            }
            return RespondInt;
        }
        /// <summary>
        /// Uses the early-bound ASTRALib interfaces on the same object to write the 2-D array into
        /// the "node" table columns ny, Pn_izm, Qn_izm and U_izm. Nothing here catches exceptions,
        /// so a missing object or a COM failure reaches the caller.
        /// </summary>
        public void SetKZData(Object[,] SAKZData)
        {
            ((ITable)((IRastr)m_RastrObj).Tables.Item("node")).ReadSafeArray(
                  CSV_KOD.CSV_KEY
                  , "ny,Pn_izm,Qn_izm,U_izm"
                  , SAKZData);
        }
        #endregion

        public enum _RastrLicFUNC   //типы доступа к ПО Rastr
        {
            ROC = 4,
            POISK_OC = 11
        }
    }
}
