namespace DorveRo.Social
{
    /// <summary>
    /// Node of a ternary search tree: left and right hold other characters at the same position,
    /// mid holds the next position.
    /// </summary>
    public class TernaryTreeNode<T>
    {
        //represents single character of a prefix
        internal char c;
        //represents the value for a given prefix/key
        internal T[] val;
        //represents the characters less than the current one
        internal TernaryTreeNode<T> left;
        //represents the larger characters than the current one
        internal TernaryTreeNode<T> right;
        //represents the chain of prefix associated with the current key/character
        internal TernaryTreeNode<T> mid = null;

        public TernaryTreeNode() : this('\0') { }
        public TernaryTreeNode(char nodeChar)
        {
            this.c = nodeChar;
            this.val = null;
            this.left = this.right = this.mid = null;
        }
    }
}
