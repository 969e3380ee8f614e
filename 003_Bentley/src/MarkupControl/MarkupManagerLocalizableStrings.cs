namespace Bentley.Markup
{
    /// <summary>
    /// Keys of the markup manager's texts. Each name is a string of MarkupControlLocalizableStrings.resx;
    /// the controller may give its own text for a key.
    /// </summary>
    public enum MarkupManagerLocalizableStrings
    {
        LABEL_ColumnHeaderApprovedBy,
        LABEL_ColumnHeaderAssignedTo,
        LABEL_ColumnHeaderComment,
        LABEL_ColumnHeaderCreateDate,
        LABEL_ColumnHeaderCreator,
        LABEL_ColumnHeaderDate,
        LABEL_ColumnHeaderDescription,
        LABEL_ColumnHeaderDisplay,
        LABEL_ColumnHeaderDueDate,
        LABEL_ColumnHeaderFileName,
        LABEL_ColumnHeaderName,
        LABEL_ColumnHeaderPlacemarkLocation,
        LABEL_ColumnHeaderPriority,
        LABEL_ColumnHeaderReviewedBy,
        LABEL_ColumnHeaderReviewer,
        LABEL_ColumnHeaderReviewModel,
        LABEL_ColumnHeaderStatus,
        LABEL_ColumnHeaderTemplate,
        LABEL_ColumnHeaderUser1,
        LABEL_ColumnHeaderUser2,
        LABEL_ColumnHeaderUser3,
        LABEL_ColumnHeaderUser4,
        LABEL_FilterActiveMarkups,
        LABEL_FilterAllMarkups,
        LABEL_FilterRelatedMarkups,
        LABEL_HeaderContextMenuItemMore,
        LABEL_HeaderContextMenuItemShowAll,
        LABEL_ShowHideColumns,
    }
}
