using Bentley.ECObjects;
using Bentley.ECObjects.Schema;

namespace Bentley.Markup
    {
    /// <summary>
    /// Supplies the schema, class and property names used for markup data, and builds a class that
    /// combines the markup and extension classes.
    /// </summary>
    public class MarkupECClassHelper
        {
        /// <summary>
        /// Gets the name of the schema.
        /// </summary>
        /// <value>
        /// The name of the schema.
        /// </value>
        public static string SchemaName
            {
            get { return "Bentley_Markup"; }
            }

        /// <summary>
        /// Gets the name of the extension schema.
        /// </summary>
        /// <value>
        /// The name of the extension schema.
        /// </value>
        public static string ExtensionSchemaName
            {
            get { return "Bentley_MarkupExtension"; }
            }

        /// <summary>
        /// Gets the name of the class.
        /// </summary>
        /// <value>
        /// The name of the class.
        /// </value>
        public static string ClassName
            {
            get { return "Markup"; }
            }

        /// <summary>
        /// Gets the name of the extension class.
        /// </summary>
        /// <value>
        /// The name of the extension class.
        /// </value>
        public static string ExtensionClassName
            {
            get { return "MarkupExtension"; }
            }

        /// <summary>
        /// Gets the name of the consolidated class.
        /// </summary>
        /// <value>
        /// The name of the consolidated class.
        /// </value>
        public static string ConsolidatedClassName
            {
            get { return "MarkupConsolidated"; }
            }

        //  PROPERTIES
        //  Markup schema
        /// <summary>
        /// Gets the Name property name.
        /// </summary>
        /// <value>
        /// The Name property name.
        /// </value>
        public static string Property_Name
            {
            get { return "Name"; }
            }

        /// <summary>
        /// Gets the Description property name.
        /// </summary>
        /// <value>
        /// The Description property name.
        /// </value>
        public static string Property_Description
            {
            get { return "Description"; }
            }

        /// <summary>
        /// Gets the ReviewedModel property name.
        /// </summary>
        /// <value>
        /// The ReviewedModel property name.
        /// </value>
        public static string Property_ReviewedModel
            {
            // The stored property name is ReviewModel, which is not the same as this getter's
            // name, so look properties up through this getter and not by its name.
            get { return "ReviewModel"; }
            }

        /// <summary>
        /// Gets the CreatedBy property name.
        /// </summary>
        /// <value>
        /// The CreatedBy property name.
        /// </value>
        public static string Property_CreatedBy
            {
            // The stored name is Creator, not CreatedBy.
            get { return "Creator"; }
            }

        /// <summary>
        /// Gets the CreatedOn property name.
        /// </summary>
        /// <value>
        /// The CreatedOn property name.
        /// </value>
        public static string Property_CreatedOn
            {
            // The stored name is CreateDate, not CreatedOn.
            get { return "CreateDate"; }
            }

        /// <summary>
        /// Gets the AssignedTo property name.
        /// </summary>
        /// <value>
        /// The AssignedTo property name.
        /// </value>
        public static string Property_AssignedTo
            {
            get { return "AssignedTo"; }
            }

        /// <summary>
        /// Gets the ApprovedBy property name.
        /// </summary>
        /// <value>
        /// The ApprovedBy property name.
        /// </value>
        public static string Property_ApprovedBy
            {
            get { return "ApprovedBy"; }
            }

        /// <summary>
        /// Gets the Priority property name.
        /// </summary>
        /// <value>
        /// The Priority property name.
        /// </value>
        public static string Property_Priority
            {
            get { return "Priority"; }
            }

        /// <summary>
        /// Gets the Status property name.
        /// </summary>
        /// <value>
        /// The Status property name.
        /// </value>
        public static string Property_Status
            {
            get { return "Status"; }
            }

        // MarkupExtension schema
        /// <summary>
        /// Gets the Template property name.
        /// </summary>
        /// <value>
        /// The Template property name.
        /// </value>
        public static string Property_Ext_Template
            {
            get { return "Template"; }
            }
        
        /// <summary>
        /// Gets the DueDate property name.
        /// </summary>
        /// <value>
        /// The DueDate property name.
        /// </value>
        public static string Property_Ext_DueDate
            {
            get { return "DueDate"; }
            }

        /// <summary>
        /// Gets the ReviewedBy property name.
        /// </summary>
        /// <value>
        /// The ReviewedBy property name.
        /// </value>
        public static string Property_Ext_ReviewedBy
            {
            get { return "ReviewedBy"; }
            }
                
        /// <summary>
        /// Gets the PlacemarkLocation property name.
        /// </summary>
        /// <value>
        /// The PlacemarkLocation property name.
        /// </value>
        public static string Property_Ext_PlacemarkLocation
            {
            get { return "PlacemarkLocation"; }
            }

        /// <summary>
        /// Gets the User1 property name.
        /// </summary>
        /// <value>
        /// The User1 property name.
        /// </value>
        public static string Property_Ext_User1
            {
            get { return "User1"; }
            }

        /// <summary>
        /// Gets the User2 property name.
        /// </summary>
        /// <value>
        /// The User2 property name.
        /// </value>
        public static string Property_Ext_User2
            {
            get { return "User2"; }
            }

        /// <summary>
        /// Gets the User3 property name.
        /// </summary>
        /// <value>
        /// The User3 property name.
        /// </value>
        public static string Property_Ext_User3
            {
            get { return "User3"; }
            }

        /// <summary>
        /// Gets the User4 property name.
        /// </summary>
        /// <value>
        /// The User4 property name.
        /// </value>
        public static string Property_Ext_User4
            {
            get { return "User4"; }
            }
        //  **CUSTOM** properties                                             
        /// <summary>
        /// Gets the new file name property name.
        /// </summary>
        /// <value>
        /// The new file name property name.
        /// </value>
        public static string Property_New_FileName         // used in ConsolidatedMarkup
            {
            // This property exists only on the consolidated class and belongs to neither the
            // markup schema nor the extension schema.
            get { return "FileName"; }
            }
        
        /// <summary>
        /// Gets the consolidated markup class.
        /// </summary>
        /// <param name="markupSchema">The markup schema.</param>
        /// <param name="extensionSchema">The extension schema.</param>
        public static IECClass GetConsolidatedMarkupClass(IECSchema markupSchema, IECSchema extensionSchema)
        {
            // If the consolidated class is already in the markup schema, it is returned as it is.
            // Repeat calls therefore never add a second class with the same name, and never add
            // the FileName property twice.
            IECClass ecClass = markupSchema.GetClass(ConsolidatedClassName);
            if (null != ecClass)
                return ecClass;

            IECClass markupClass = markupSchema.GetClass(ClassName);
            // If the markup class is missing, the method returns null and leaves the schema
            // unchanged.
            if (null == markupClass)
                return null;
            IECClass extClass = extensionSchema.GetClass(ExtensionClassName);
            // If the extension class is missing, the method also returns null, and nothing has
            // been added to either schema.
            if (null == extClass)
                return null;

            // The class gets two base classes, so it inherits the properties of both Markup and
            // MarkupExtension.
            ecClass = new ECClass(ConsolidatedClassName, markupClass);      // base class is "Markup"
            ecClass.AddBaseClass(extClass);                                 // + extra base class "MarkupExtension"
            // The class is registered in the markup schema, not the extension schema. This is what
            // lets the lookup at the start of the method find it on the next call.
            markupSchema.AddClass(ecClass);

            // FileName is added as a string property on the consolidated class alone.
            IECProperty ecProperty = new ECProperty(Property_New_FileName, ECObjects.ECObjects.StringType);
            ecClass.Add(ecProperty);

            return ecClass;
        }


        }
    }
