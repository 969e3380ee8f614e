using System;
using System.Collections.Generic;
using System.Drawing;
using Bentley.ECObjects.Instance;
using Bentley.GeometryNET;

namespace Bentley.Markup
{
    /// <summary>Raised for one markup of a file.</summary>
    public delegate void MarkupEventHandler(object sender, string fileName, string markupName);

    /// <summary>Raised for several markups; entry i of both lists names the same markup.</summary>
    public delegate void MultipleMarkupsEventHandler(object sender, IList<string> fileNames, IList<string> markupNames);

    /// <summary>Raised when the host's comment form has a comment to add to a markup.</summary>
    public delegate void AddMarkupCommentEventHandler(object sender, string comment, string fileName, string markupName);

    public delegate void HarvestCancelledDelegate();

    public delegate void CommentTextChangedEventHandler(object sender, string commentText);

    /// <summary>The columns of the markup and comment lists. Columns are listed in this order.</summary>
    public enum ColumnId
    {
        None,
        Name,
        Description,
        ReviewModel,
        Creator,
        CreateDate,
        Priority,
        Status,
        AssignedTo,
        DueDate,
        ReviewedBy,
        ApprovedBy,
        FileName,
        Template,
        PlacemarkLocation,
        User1,
        User2,
        User3,
        User4,
        Display,
        Comment,
        Reviewer,
        CommentDate,
    }

    public enum ColumnListType
    {
        Markup,
        Comment,
    }

    /// <summary>Value lists and labels the host configures for markup properties.</summary>
    public interface IMarkupConfiguration
    {
        /// <summary>The values offered for the property; null or empty when none are configured.</summary>
        string[] GetValuesForProperty(string propertyName);
        bool IsPropertyValueConstrainedToValueList(string propertyName);
        /// <summary>The label shown for the property; null or empty to keep the default.</summary>
        string GetDisplayLableForProperty(string propertyName);
    }

    /// <summary>The host's side of the markup manager: its markups, comments, permissions and
    /// actions.</summary>
    public interface IMarkupManagerController
    {
        event MarkupEventHandler MarkupCreatedEvent;
        event MarkupEventHandler MarkupUpdatedEvent;
        event MarkupEventHandler MarkupOpenedEvent;
        event MarkupEventHandler MarkupClosedEvent;
        event MultipleMarkupsEventHandler MarkupsDeletedEvent;
        event MultipleMarkupsEventHandler MarkupSelectionChangedEvent;
        /// <summary>Asks the markup manager to delete its selected markups.</summary>
        event EventHandler DeleteMarkupsEvent;
        event EventHandler MarkupListChangedEvent;

        string MasterFileName { get; }
        IMarkupConfiguration MarkupConfiguration { get; }

        ECInstanceList GetMarkupInstances();
        ECInstanceList GetCommentInstances(string fileName, string markupName);
        void GetActiveModel(out string fileName, out string markupName);
        /// <summary>The host's text for the key; null or empty to use the built-in text.</summary>
        string GetLocalizedString(MarkupManagerLocalizableStrings key);
        /// <summary>The icon of that name (see MarkupManagerIconBitmapNames); null for none.</summary>
        Image GetIconBitmapByName(string name, Size size);
        string GetStringForPoint(DPoint3d point, string fileName, string markupName);

        bool IsMarkupModelActive();
        bool IsMarkupModelActive(string fileName, string markupName);
        bool IsMarkupAttached(string fileName, string markupName);
        bool IsMarkupEditable(string fileName, string markupName);
        bool IsMarkupOpeningAllowed();
        bool IsValidMarkupName(string markupName);
        bool IsUniqueMarkupName(string fileName, string markupName);
        bool IsMarkupEditingAllowedOnActive();
        bool IsMarkupEditingAllowedOnFile(string fileName);
        bool IsMarkupAttachmentAllowedOnActive();
        bool IsDisplayMarkupAllowedOnActive();

        bool OpenMarkup(string fileName, string markupName);
        void RenameMarkup(string fileName, string oldMarkupName, string newMarkupName);
        bool AttachMarkup(string fileName, string markupName);
        bool DetachMarkup(string fileName, string markupName);
        void DeleteMarkups(IList<string> fileNames, IList<string> markupNames);
        /// <summary>Deletes the markups selected in the markup manager.</summary>
        void DeleteSelectedMarkups();
        bool AddNewComment(string fileName, string markupName, string comment, object sender);
        void ApplyMarkupSavedView(string fileName, string markupName);
        void SwitchToReviewMode();
        void SwitchToReviewMode(string fileName, string markupName);
        void NotifyMarkupSelectionChanged(IList<string> fileNames, IList<string> markupNames);
        void UpdateData(string fileName, string markupName, IECInstance markupInstance);
        void ShowErrorMessage(string message, string details, bool modal);
        void ShowInfoMessage(string message, string details, bool modal);
    }

    public interface ICreateMarkupController
    {
        event EventHandler MarkupCreationPermissionChanged;
        bool IsMarkupCreationAllowed();
        Image GetIconBitmapByName(string name, Size size);
        void CreateMarkup();
    }

    public interface ICommitMarkupsController
    {
        bool IsMarkupCommitMode();
        bool AreAnyUncommittedMarkups();
        Image GetIconBitmapByName(string name, Size size);
        void CommitUpdatedMarkups();
    }

    public interface IFilterMarkupsController
    {
        bool IsMarkupEditingAllowedOnActive();
        Image GetIconBitmapByName(string name, Size size);
        string GetLocalizedString(MarkupManagerLocalizableStrings key);
        void OnSelectedFilterChanged();
    }

    /// <summary>Optional: the host shows its own form for new comments and raises
    /// AddMarkupCommentEvent with the text.</summary>
    public interface IMarkupCommentFormController
    {
        event AddMarkupCommentEventHandler AddMarkupCommentEvent;
        void ShowCommentForm(NewCommentControl commentControl, string fileName, string markupName);
    }

    /// <summary>Optional: the host shows a form with a markup's properties.</summary>
    public interface IMarkupEditFormController
    {
        void ShowMarkupEditForm(MarkupEditControl editControl);
    }

    /// <summary>Optional: the host shows the column chooser and raises OK or Cancel when it closes.</summary>
    public interface ICustomColumnsController
    {
        event EventHandler CustomColumnsFormOKButtonClickedEvent;
        event EventHandler CustomColumnsFormCancelButtonClickedEvent;
        void ShowCustomColumnsForm(CustomColumnsControl customColumnsControl);
    }

    public interface IHarvestProgressAndCancelFormContract
    {
        event HarvestCancelledDelegate OnHarvestCancelled;
        void SetPercentComplete(double percentComplete);
        void CloseForm();
    }

    /// <summary>Names of the icons the markup manager asks the controller for.</summary>
    public static class MarkupManagerIconBitmapNames
    {
        public const string CreateMarkup = "CreateMarkup";
        public const string CreateMarkupComment = "CreateMarkupComment";
        public const string PanelHorizontal = "PanelHorizontal";
        public const string MarkupDialog = "MarkupDialog";
        public const string MarkupPlacemark = "MarkupPlacemark";
        public const string Properties = "Properties";
        public const string ReviewMode = "ReviewMode";
        public const string LocalChanges = "LocalChanges";
        public const string Delete = "Delete";
        public const string DesignModel = "DesignModel";
        public const string GlobalDisplay = "GlobalDisplay";
    }

    /// <summary>A markup list row that keeps the markup's data instance.</summary>
    public class MarkupListViewItem : System.Windows.Forms.ListViewItem
    {
        public IECInstance MarkupInstance { get; set; }
    }
}
