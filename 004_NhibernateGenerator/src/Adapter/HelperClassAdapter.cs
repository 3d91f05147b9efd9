/*
 * Renders one fixed template with no table data; callers set DirectoryOfOutput before Execute,
 * since the constructor sets none.
 */
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.TemplateAdapter;

using NVelocity.Context;

namespace NhibernateGenerator.Adapter
{
    public class HelperClassAdapter : BaseAdapter
    {
        public HelperClassAdapter(string templateFile)
            : base(templateFile)
        {

        }

        public override void Execute()
        {
            string message = string.Format("Create the Helper class file.");
            log.Debug(message);

            OutputFile();
        }
    }
}
