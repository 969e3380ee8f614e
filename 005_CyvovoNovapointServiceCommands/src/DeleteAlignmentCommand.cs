namespace Cyvovo.Novapoint.Service.Commands
{

    /// <summary>The delete alignment command.</summary>
    public class DeleteAlignmentCommand : NovapointCommandBase
    {
        #region Fields

        private System.Guid m_alignmentTaskGUID = System.Guid.Empty;
        private bool m_isVertical;
        private bool m_isHorizontal;
        private DeleteAlignmentCommandResult m_result = new DeleteAlignmentCommandResult();

        #endregion

        /// <inheritdoc />
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <inheritdoc />
        public override ICommandResult Result => m_result;

        /// <inheritdoc />
        public override CommandIds CommandId => CommandIds.DELETE_ALIGNMENT;

        /// <inheritdoc />
        public override void Encode(Streaming.BinaryStream stream)
        {
            base.Encode(stream);
            // Layout is the guid string, then IsHorizontal, then IsVertical, then the result.
            stream.Write(AlignmentTaskGUID.ToString());
            stream.Write(IsHorizontal);
            stream.Write(IsVertical);

            m_result.Encode(stream);
        }

        /// <inheritdoc />
        public override void Decode(Streaming.BinaryStream stream)
        {
            base.Decode(stream);
            string a;
            stream.Read(out a);
            // Throws if the string is not a valid guid; unlike the multi-surface command, there is
            // no blank check here.
            m_alignmentTaskGUID = new System.Guid(a);
            // Horizontal is read before vertical to match Encode; the fields are declared in the
            // opposite order.
            stream.Read(out m_isHorizontal);
            stream.Read(out m_isVertical);
            m_result.Decode(stream);
        }


        #region Properties

        /// <summary>
        /// The alignment task guid.
        /// <para name="value">alignment task guid</para>
        /// <para name="return">A <see cref="System.Guid"/> value of the AlignmentTaskGUID</para>
        /// </summary>
        public System.Guid AlignmentTaskGUID
        {
            get => this.m_alignmentTaskGUID;
            set => this.m_alignmentTaskGUID = value;
        }

        /// <summary>
        /// The is vertical.
        /// <para name="value">is vertical</para>
        /// <para name="return">A <see cref="System.Boolean"/> value of the IsVertical</para>
        /// </summary>
        public bool IsVertical
        {
            get => this.m_isVertical;
            set => this.m_isVertical = value;
        }

        /// <summary>
        /// The is horizontal.
        /// <para name="value">is horizontal</para>
        /// <para name="return">A <see cref="System.Boolean"/> value of the IsHorizontal</para>
        /// </summary>
        public bool IsHorizontal
        {
            get => this.m_isHorizontal;
            set => this.m_isHorizontal = value;
        }

        #endregion
    }
}
