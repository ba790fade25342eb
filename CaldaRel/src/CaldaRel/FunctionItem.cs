/*
 * Abstract base for items that carry a name and an integer id. Value and Unit return empty strings
 * unless a derived type overrides them.
 */
namespace CaldaRel
{
    public abstract class FunctionItem
    {
        protected string name;
        protected int id;

        public string Name
        {
            get { return name; }
        }

        public int Id
        {
            get { return id; }
        }

        public virtual string Value
        {
            get { return string.Empty; }
        }

        public virtual string Unit
        {
            get { return string.Empty; }
        }

        public FunctionItem(string name, int id)
        {
            this.name = name;
            this.id = id;
        }

        /// <summary>
        /// A parameterless construction gives an empty name and an id of -1.
        /// </summary>
        public FunctionItem()
            : this(string.Empty, -1)
        {
        }
    }
}
