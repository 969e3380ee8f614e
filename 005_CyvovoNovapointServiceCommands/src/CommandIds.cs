namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Values are implicit and sequential from UNKNOWN = 0, so each name's wire value is its
    /// position in this list. Inserting, removing or reordering a member shifts every later value
    /// and breaks any client or server built against the old order; new commands belong only at the
    /// end.
    /// </summary>
    public enum CommandIds : uint
    {
        /// <summary>
        /// Zero is the default of an uninitialised or unset uint field, so a command id never
        /// assigned reads back as UNKNOWN rather than as a real command.
        /// </summary>
        UNKNOWN,                                    // unknown command
        /// <summary>
        /// Value 1; the shutdown request must keep this value so that peers built at different
        /// times still agree on it.
        /// </summary>
        SHUTDOWN,                                   // Shutdown the server process
        OPEN_WORKSET,                               // Open a Map workset file
        GET_HEIGHT,                                 // Get height at position
        GET_SECTION,                                // Get vertical section
        GET_TRIANGLES,                              // Get triangle list
        GET_FEATURE_CATALOG,                        // Get Feature Catalog
        /// <summary>
        /// Trailing comments here only describe the intent; the server-side dispatch on the numeric
        /// value decides what each id actually does.
        /// </summary>
        GET_TASKINFO,                               // Gets the TaskInfo for all AQTasks
        SET_DESIGN_CURVE,                           // Create Design Curve
        RUN_ACTION,                                 // Runs an NPTActivity
        GET_ALIGNMENT,                              // Get Alignment
        SAVE_ALIGNMENT,                             // Save Alignment
        DELETE_ALIGNMENT,                           // Delete Alignment
        GET_ALIGNMENTSINFO,                         // Get Alignemts info for the active project
        CREATE_OBJECT,                              // Creates an object
        GET_MATCHEDLEGACYDCMINFO,                   // Gets info from a file containig lagacy DCM
        /// <summary>
        /// TMGREG6 and TMGREG3 are used as they stand; this file does not say what they mean. The
        /// batch variants further down carry their own ids and do not replace these.
        /// </summary>
        GET_TMGREG6,                                // Gets the TMGREG6 element
        SAVE_TMGREG6,                               // Saves or updates a TMGREG6 element
        DELETE_TMGREG6,                             // Deletes a TMGREG6 element
        SELECT_PROJECT,                             // Select the project
        GET_TERRAINMODEL,                           // Gets the terrain model
        SET_TERRAINMODEL,                           // Sets the terrain model
        GET_ROADMODEL,                              // Gets the road model
        SET_ROADMODEL,                              // Sets the road model
        /// <summary>
        /// The export, WMS and temp Quadri commands below are ordinary ids in the same sequence;
        /// nothing in the enum groups them, so their position alone fixes their values.
        /// </summary>
        GET_CURRENT_MAP_AS_DWG,                     // Get a DWG exported of the current map
        GET_FEATURETYPE,                            // Gets a description of a feature type
        SAVE_SURFACEFEATURE,                        // Generates a surface feature from a list of points
        GET_TASKTYPES,                              // Gets task types (like DESIGNCOSTBENEFIT)
        CREATE_TASKDEFINITION,                      // Create a TaskDefinition
        DELETE_TASK,                                // Delete a task
        SEND_CURVES_TO_TASKDEFINITION,              // Associate curves
        RUN_TASKDEFINITION,                         // Run a TaskDefinition
        GET_RESULT_FROM_TASKDEFINITION,             // Get the result from a TaskDefinition
        GET_TASKDEFINITION_BY_NAME,                 // Get a specific TaskDefintion from the name id
        GET_NEARESTSURFACEBOUNDARY,                 // Get the closest SurfaceBoundary
        GET_SURFACEFEATURE,                         // Get a SurfaceFeature
        SEND_DWG_TO_QUADRI,                         // Send DWG/DXF file to Quadri
        GET_QUADRIMODEL,                            // Get Quadri model
        GET_NPBINDER,                               // Get NPB
        GET_TASKDEFINITION_BY_ID,                   // Get TaskDefinition By Id
        GET_TMGREG3,                                // Get object
        SAVE_TMGREG3,                               // Save object
        GET_ALIGNMENTOBJECTIDS,                     // Gets the alignment object ids, this is a list with ids
        GET_OBJECT_NAME_ID,                         // Gets the feature name from the object id
        CREATE_FEATURE,                             // Create a feature
        SAVE_ALIGNMENTOBJECTIDS,                    // Save an alignment object reference
        GET_RESULT_FEATUREIDS,                      // Get the feature ids from the result from a taskdefinition
        GET_RESULT_OBJECTIDS,                       // Get the object ids from the result from a taskdefinition
        GET_TASKDEFINITION_FEATURTYPE_ID,           // Get TaskDefinition FeatureTypeName and ObjectID
        SET_MOST_RECENTLYUSED_TASKDEFINITION,       // Set Most Recently Used TaskDefinition
        GET_CONNECTED_TASKS,                        // Get the connected tasks from a task
        SET_CONNECTED_TASKS,                        // Set the connected tasks
        GET_QUERY_OBJECTIDS,                        // Get the objectids in the query of the task
        SET_QUERY_OBJECTIDS,                        // Set the new objectids in the query of the task
        GET_TASK_ATTACHMENT,                        // Gets a task attachment
        FIND_TASKS_OF_ATTACHMENT,                   // Returns a count and a list of the taskdefinitions using said attachment
        COPY_QUERY,                                 // Copies all the query objects from one task to another
        CREATE_TASKDEFINITION_FROM_DEFAULT_TEMPLATE,// Creates a task from default template
        SET_TASK_ATTACHMENTS,                       // Sets attachments for a TaskDefinition
        GET_TASKSWITHOBJECTIDASRESULT,              // Get tasks with an objectid as result
        TASKHASCALCBASIS,                           // Returns if a task contains a calculation basis element (with a reference to another task probably)
        GET_TASKRESULT_FEATURE_ID,                  // Returns feature id for a task result (for multiple cross section only one currently)
        ANNOTATION_FEATURE,                         // Uploading an annotation feature
        CURVE_FEATURE,                              // Uploading a curve feature
        SURFACE_BOUNDARY_FEATURE,                   // Uploading a surface boundary feature
        TIN_SURFACE_PATCH_FEATURE,                  // Uploading a tin surface patch feature
        POINT_FEATURE,                              // Uploading a point feature
        TASKEXECUTION_PROPERTIES,                   // Get the TaskExecutionProperties
        LINESTRING_FEATURE,                         // Uploading a linestring feature
        /// <summary>
        /// OPEN_TEMP_QUADRI answers with a handle that the later CLOSE, SEND_CURVES,
        /// CALCULATE_TOPOLOGY and GET_BOUNDARY temp Quadri commands refer to, so a client is
        /// expected to open before using them and close afterwards.
        /// </summary>
        OPEN_TEMP_QUADRI,                           // Create a new dll on the server, answer with handle
        CLOSE_TEMP_QUADRI,                          // Close quadri handle
        SEND_CURVES_TEMP_QUADRI,                    // Send curve to quadri
        /// <summary>
        /// Topology is computed on request, so a boundary read before this command runs has nothing
        /// calculated to return.
        /// </summary>
        CALCULATE_TOPOLOGY_TEMP_QUADRI,             // Calculate/recalculate topology in quadri  
        GET_BOUNDARY_FROM_TEMP_QUADRI,              // Return surface boundary from calculated
        EXTRUSIONSOLID_FEATURE,                     // Uploading an extrusion solid feature
        GET_LONG_SECTION_FEATURES,                  // Get LongSection Features
        GET_CROSS_SECTION_FEATURES,                 // Get CrossSection Features
        CREATE_SURFACE_ASSOCIATIONS,                // Sets the association information (TopologicalAssociations)
        LOCK_TASK,                                  // Locks a task
        GET_FEATURETYPES_IN_QUERY,                  // Gets all the different feature types in a query
        SET_TASKDEFINITION_NAME,                    // Sets the name of a taskdefinition
        /// <summary>
        /// BATCH_UPDATE switches change event handling on or off, so every "on" should be matched
        /// by an "off" or later changes may go unnotified.
        /// </summary>
        BATCH_UPDATE,                               // Setting on/off change eventhandling
        GET_TASK_ATTACHMENTS,                       // Gets the list of all attachments of a given task.
        VALIDATE_PROJECT,                           // Validate the project(Comparing the current user's selected CRS with the project's CRS).
        WMS_GET_CAPABILITIES,                       // Get capabilites from remote wms service
        WMS_GET_MAP,                                // Get Image from remote wms service
        TASK_IS_LOCKED,                             // Checks if the task is locked
        UPDATE_ASSOCIATIONS_FROM_CURVES,            // Updates the TopologicalAssociations from curves
        GET_COMPARE_THRESHOLD_VALUES,               // Gets the compare threshold values
        UPDATE_QUERY_OBJECTIDS,                     // Updates the query objectids given a criteria (remove/select,query)
        MARK_TASK_AS_UPDATE,                        // Marks the task for update of status
        DCM_TASK_LASTEXECUTIONTIMESTAMP,            // Gets the last execution timestamp
        LONGSECTION_PRESENTATION_TASK,              // Long Section Presentation Task
        ROADMARKING_FEATURE,                        // Uploading a roadmarking feature
        COMPOSITE_SOLID_FEATURE,                    // Uploading a composite solid feature (can only be one ExtrusionSolid type inside a composite solid feature one one level.)
        SWEEP_SOLID_FEATURE,                        // Uploading a sweep solid feature
        /// <summary>
        /// The _COMMAND suffix on some names is part of the identifier only and adds no separate
        /// numbering. GET_FEATURE_COMMAND and FEATURE_COMMAND are different values.
        /// </summary>
        GET_FEATURE_COMMAND,                        // Gets a feature
        DELETE_FEATURE_COMMAND,                     // Deletes a feature
        GET_QUADRIMODEL_GUID,                       // Get quadrimodel guid
        /// <summary>
        /// Unlike WMS_GET_MAP, the result of WMS_CREATE_MAP_TILE is not streamed back over the
        /// socket.
        /// </summary>
        WMS_CREATE_MAP_TILE,                        // Get image without streaming over the socket
        GENERIC_FEATURE,                            // Uploading a feature without specific geometry type.
        GENERIC_FEATURE_TO_TEMP_QUADRI,             // Adds a generic Feature to Temp Quadri, collecting all geometries
        COPY_TEMP_QUADRI,                           // Copies the temporary quadri to be able to calculate a suitable boundary already added the id feature of the original feature.
        GET_QUERY_FEATURE_ATTRIBUTES,               // Gets attributes for query features
        TASKDEFINITION_PROPERTIES,                  // Get task properties (like input query)
        FEATURE_COMMAND,                            // Invokes a feature member function non-indirectly
        AUTO_SAVE,                                  // Sets the auto save for the Map
        GET_FEATURE_PROPERTIES,                     // Gets the Feature Properties
        GET_TASK_QUERY_FEATURE_ATTRIBUTES_XML,      // Given a Task, Gets the Query Feature BlobAttribute Data as XML
        GET_FEATURE_BLOB_ATTRIBUTE,                 // Gets the Feature BlobAttribute Data as Xml
        SET_FEATURE_PROPERTIES,                     // Set a Feature Properties
        SET_TASK_ATTACHMENT,                        // Sets attachment for a TaskDefintion
        GET_TASK_XCESSORS,                          // Gets tasks that are Successors or Predecessors
        INTERPRETEDPOINT_FEATURE,                   // Uploading an interpreted point feature.
        GET_SINGLE_FEATURE_ATTRIBUTES,              // Get LocationAttributes for specific feature
        SET_SINGLE_FEATURE_ATTRIBUTES,              // Set LocationAttributes for specific feature
        NETELEMENT_COMMAND,                         // Navigation Network.
        PROCESS_INFO,                               // Gets the process info
        DELETE_FEATURE_BLOB_ATTRIBUTE,              // Deletes the Feature BlobAttribute Data
        GET_TASKTYPES_FROM_ID,                      // Gets the type of task given a task id
        LOAD_NPBINDER,                              // Load a precompiled NPB
        SHOW_TASK_RESULT,                           // Shows a task result in the user interface
        MOVE_TASK_TO_PARENT,                        // Moves the task to a folder in Data Tree
        GET_FEATURE_NAME_GUID_PHASE,                // Get Feature Name, GUID and Phase
        GET_FEATURE_ID_FROM_GUID,                   // Get Feature ID from Feature GUID
        EXECUTE_COORDINATE_OPERATIONS,              // Executes coordinate operations
        GET_SINGLE_FEATURE_PROPERTIES,              // Gets the properties for a single feature
        CREATE_SOLID_FROM_TRIANGLES,                // Creates a solid from a triangle mesh.
        HANDLE_TASKDEFINITION_STRINGLIST,           // Gets or sets the property stringlist for a TaskDefinition.
        USE_MODULE_LOGIN,                           // Attempts to log in for the selected/unlocked modules
        CHECK_MODULE_STATUS,                        // Checks if a particular module is activated or not
        GET_TASKDEFINITION_VERSION,                 // Get TaskDefinition Version
        GET_FEATURE_TYPE_AND_VERSION,               // Get the Type and Content version for a feature 
        LOGFILE_INFO,                               // Check or reset if and when Log File was last written to
        /// <summary>
        /// The CRS is returned as a numeric SRS id only, for example 3012, and not as a full
        /// definition.
        /// </summary>
        GET_CURRENT_CRS,                            // Get and return the current Coordinate Reference System of the Project (i.e. 3012, SRSID only for now)
        GROUNDOBSERVATIONMODEL,                     // Uploading a GroundObservationModel. 
        PARAMETERCLOUD,                             // Uploading a ParameterCloud 
        ISPOINTINSIDESOLIDFEATUREBOUNDS,            // Checks if a point is inside a solid feature's bounds
        SHELL_ONLY_SOLID_FEATURE,                   // Creates a shell only solid feature
        REFLINK_FROM_DESIGNCURVE,                   // Creates RefLink from DesignCurve 
        CONNECT_FEATURE_TO_REFLINK,                 // Connects Feature to RefLink 
        GET_FEATURES_CONNECTED_TO_REFLINK,          // Gets Features connected to RefLink 
        PRESENTATION_TASK,                          // Presentation Of Data Task 
        START_TERRAINSHAPING_TOOL,                  // Run TerrainShaping Tool with input
        VALIDATE_FEATURES_FOR_AOI,                  // Validates features are contained in a valid area
        CREATE_TASKFOLDER,                          // Creates a TaskFolder
        GET_TASKFOLDER_NAME_FROM_ID,                // Gets the name of a TaskFolder with a given id
        GET_TASKFOLDER_ID_FROM_NAME,                // Gets the id of a TaskFolder from a given name and Path
        GET_TMGREG6_BATCH,                          // Gets all TMGREG6 elements in the current project
        SAVE_TMGREG6_BATCH,                         // Saves or updates TMGREG6 elements
        DELETE_ALL_TMGREG6,                         // Deletes all TMGREG6 elements in the current project
        GET_REFLINK_FROM_ALIGNMENT,                 // Gets a RefLinks Guid from the alignment Guid (they are the same)
        GET_RAILWAY_SCHEMATIC_ANALYSIS_DATA,        // Gets the railway schematic analysis data
        GET_POSITION_ON_REFLINK,                    // Gets the position in the been given reflink.
        SET_RAILWAY_SCHEMATIC_ANALYSIS_DATA,        // Sets the railway schematic analysis data
        CREATE_RAILWAY_SCHEMATIC_ANALYSIS_OBJECT,   // Creates a railway schematic analysis object
        DELETE_OBJECT_FROM_PROJECT,                 // Deletes an object from the project
        GET_KM_FROM_STATION,                        // Gets KM from a station along the RefLink
        GET_STATION_FROM_KM,                        // Gets Station along a RefLink from a KM
        TIN_SURFACE_FEATURES_DESIGN_SHAPES,         // Gets the TIN Surface Features Design shapes along the RefLink
        SET_TASKDEFINITION_VERSION,                 // Sets the version of a taskdefinition
        GET_RESULT_NETELEMENTIDS,                   // Get the netelement ids from a taskdefinition
        CONNECT_FEATURE_TO_REFLINK_AS_POINTEXTENT,  // Connect a feature to a reflink as extent
        CREATE_NONREFERENCED_ALIGNMENT,             // Creates a nonreferenced alignment
        UPGRADE_ALIGNMENT_TASK,                     // Upgrades the alignment task
        SIMULATE_OBJECTS_CONVERSION,                // Simulate objects conversion
        /// <summary>
        /// CREATES_FEATURE_WITH_MULTIPLE_GEOMETRIES and FEATURE_WITH_MULTIPLE_GEOMETRIES are two
        /// distinct ids, so the one picked changes which server handler runs.
        /// </summary>
        CREATES_FEATURE_WITH_MULTIPLE_GEOMETRIES,   // Uploads a feature with multiple geometries
        CREATE_GENERIC_ATTRIBUTES_FROM_TASK,        // Creates generic attributes out of the task information
        SETPHASE_ON_RESULTING_FEATURES_FROM_TASK,   // Sets feature properties on all resulting features from a given taskdefinition
        GET_VOLUME,                                 // Gets the volume in a given range (or the entire task)
        GET_QUANTITYOFCALCULATEDINTERVAL,           // Gets quantity and quantities
        TEXTURE_TASK,                               // Texturing task
        CORRIDOR_FEATURE,                           // Corridor feature
        COMPUTE_CROSSSECTIONS,                      // Computes the crosssections from a corridor
        REGISTER_TASK_TEMPLATE,                     // Registers a task template to the projects list
        UNREGISTER_TASK_TEMPLATE,                   // Unregisters a task template from the projects list
        GENERAL_DESIGN_TASK,                        // Generates a DesignTask taskdefinition with a dcmfile as input
        GET_CLIPPED_TASK_INPUTDATA,                 // Gets a clipped version of the inputdata for a specific task
        GET_ALIGNMENT_POLYLINE,                     // Gets the alignment polyline for a specific alignment
        FEATURE_WITH_MULTIPLE_GEOMETRIES,           // Feature with multiple geometries
        /// <summary>
        /// NOVAPOINTBASE_CMD is a single id for a whole family of commands, so telling them apart
        /// has to be done by the payload, not by this value.
        /// </summary>
        NOVAPOINTBASE_CMD,                          // NovapointBase commands
        PRESERVE_FEATURES_DESIGN_SHAPES,            // Gets the preserve features design shapes along a reflink
        SWEEP_SOLID,                                // Sweeps a solid
        GET_FEATURES_ASSOCIATED_TO_FEATURE,         // Gets all the features associated to a given feature
        GET_CONTOURLINES,                           // Gets TinSurface contour lines
        LOCATION_QUERY,                             // Location query
        GET_CLIPPED_FEATURES_FROM_TASK_QUERY,       // Get clipped features from task query
        /// <summary>
        /// VERSION_NUMBER and VERSION_NUMBER_QUADRIDLL are separate ids asking for different
        /// version numbers.
        /// </summary>
        VERSION_NUMBER,                             // Gets the version number of the DLL
        GET_MODEL_INFO,                             // Gets the model information
        TESSELLATE_EXTRUSION,                       // Creates BoundedSurfaces out of Extrusions                      
        GET_STATION_NUMBER,                         // Gets station number for specific alignment
        IMPORT_FROM_FILE,                           // Import operations from XML files
        TRIANGULATE_BOUNDEDSURFACE,                 // Transforms boundedsurface into tin surface
        IS_TASK_TEMPLATE_REGISTERED,                // Check if a task template is registered
        GET_FEATURES_CONTENT_COMMAND,               // Gets generic features for a feature type and can produce filtered content
        SET_FEATURE_NAME,                           // Set feature name
        GET_LOCATIONAL_ATTRIBUTES_COMMAND,          // Gets locational attributes for a specific object id
        GET_QUANTITIES,                             // Get quantities by different methods
        SET_LOCATIONAL_ATTRIBUTES_COMMAND,          // Sets locational attributes for a specific object id
        CREATE_REFERENCED_ALIGNMENT,                // Creates a referenced alignment
        UPDATE_REFERENCED_ALIGNMENT,                // Updates a referenced alignment
        GET_ALIGNMENT_COMPLETE_INFO,                // Gets Alignment complete info
        MULTISURFACE_TINPATCH_FEATURE,              // Uploading a MultisurfaceTinpatch feature
        /// <summary>
        /// This is a separate value from GET_TASKSWITHOBJECTIDASRESULT earlier in the list, and the
        /// two are not interchangeable on the wire.
        /// </summary>
        GET_TASKSWITHOBJECTIDASRESULT_COMMAND,      // Gets the tasks that have specified objectid as result
        VERSION_NUMBER_QUADRIDLL,                   // Gets the version of the dll
        GET_SECTIONFROMRESULT,                      // Get section lines from result.
        /// <summary>
        /// This is the last member and holds the highest value. A new command goes after it with a
        /// comma added, and both ends of the connection must be rebuilt to agree on it.
        /// </summary>
        GET_RELATIVELENGTH                          // Get relative length of result line.
    }
}
