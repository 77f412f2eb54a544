/*
 * Declares a visitor with one Visit overload for each of five compound key types, each handled in
 * its own method.
 */
namespace BridaNia.MetaModel.CompoundKeys
{
    public interface ICompoundKeyVisitor
    {
        void Visit(ChildCompoundKey childCompoundKey);
        void Visit(CurrentCompoundKey currentCompoundKey);
        void Visit(ParentCompoundKey parentCompoundKey);
        void Visit(RootCompoundKey rootCompoundKey);
        void Visit(SystemCompoundKey systemCompoundKey);
    }
}
