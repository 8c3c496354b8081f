/*
 * Loads settings, either from the path given as the first of three or more arguments or from the
 * fixed file, and prints every public static field of Config through reflection. It then loads the
 * bind file named by the second-to-last argument and prints each value read. Next it copies the
 * serial number, allocate number, license, modules and list code into a ServerConfigEntity and
 * saves that through ServerConfigManage to the last argument. Both managers are disposed when the
 * using block ends.
 */
using System;
using System.Reflection;
using QUALARA.Base;
using ServerConfig;

namespace Example
{
    /// <summary>
    /// Runs each job of the library in turn, as a host would: Example.exe [settings.ini] bindfile output
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            // Fewer than two arguments leave no bind file and output path, so the usage is printed
            // and exit code 1 returned.
            if (args.Length < 2)
            {
                Console.WriteLine("usage: Example.exe [settings.ini] bindfile output");
                return 1;
            }
            // Without a settings path, the fixed file is read.
            if (args.Length > 2)
            {
                Config.LoadSeting(args[0]);
            }
            else
            {
                Config.LoadSeting();
            }
            // GetValue takes null because these fields are static; properties are not listed.
            foreach (FieldInfo field in typeof(Config).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                Console.WriteLine("{0} = {1}", field.Name, field.GetValue(null));
            }

            // The last two arguments are always the bind file and output, so with three arguments,
            // as in settings.ini bind.dat out.cfg, args[0] is the settings path.
            string output = args[args.Length - 1];
            using (BindFileManage bind = new BindFileManage())
            using (ServerConfigManage manage = new ServerConfigManage())
            {
                // The load result is only printed; the getters and the save below run whatever it
                // returns.
                Console.WriteLine("LoadFromFile = {0}", bind.LoadFromFile(args[args.Length - 2]));
                Console.WriteLine("ProductID = {0}", bind.GetProductID());
                Console.WriteLine("MaxVersion = {0}", bind.GetMaxVersion());
                Console.WriteLine("MinVersion = {0}", bind.GetMinVersion());
                Console.WriteLine("SerialNumber = {0}", bind.GetSerialNumber());
                Console.WriteLine("AllocateNumber = {0}", bind.GetAllocateNumber());
                Console.WriteLine("License = {0}", bind.GetLicense());
                Console.WriteLine("Modules = {0}", bind.GetModules());
                Console.WriteLine("ListCode = {0}", bind.GetListCode());

                ServerConfigEntity entity = new ServerConfigEntity();
                entity.SerialNumber = bind.GetSerialNumber();
                entity.AllocateNumber = bind.GetAllocateNumber();
                entity.License = bind.GetLicense();
                entity.Modules = bind.GetModules();
                entity.ListCode = bind.GetListCode();
                manage.SetConfig(entity);
                manage.SaveToFile(output);
                Console.WriteLine("Saved the server config to {0}", output);
            }
            return 0;
        }
    }
}
