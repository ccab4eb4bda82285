namespace DRAVEVIO.PCM.Data
{
	using System;
	using System.Collections;
	using System.Diagnostics;

	/// <summary>
	/// A ProjectDataServer tracer.<br>
	/// Monitoring and analyzing actions<br>
	/// which might be time consuming<br>
	/// </summary>
	public class ProjectDataServerTracer
	{

			#region Private Fields
			ProjectDataServer projectDataServer;
			/// <summary>
			/// Is <c>tracer</c> currently collecting tracer events
			/// </summary>
			private bool traceEnabled;
			private int objectsCreated;
			private long objectsCreatedTimeTotal;
			private int propertySpecsCreated;
			private long specCreationDurationTotal;
			private int propertySpecValuesSet;
			private long specValueSettingDurationTotal;
			private ArrayList dsoCreationDurationArray = new ArrayList();
			private ArrayList dsoSpecificTimingData = new ArrayList(627);
			

			#endregion Private Fields 
				
			#region ProjectDataServerTracer Constructors
			/// <summary>
			/// Tracing starts disabled; counters are zero and lists come from the field
			/// initializers.
			/// </summary>
			public ProjectDataServerTracer(ProjectDataServer projectDataServer)
			{
				this.projectDataServer = projectDataServer;
				
			}

			///<overload>
			///Constructor
			///</overload>
			/// <summary>
			/// Constructor <br>
			/// Enable or Disable tracing upon construction
			/// </summary>
			/// <param name="enable">Start (<c>true</c>) or stop (false) tracing events)</param>
			public ProjectDataServerTracer (ProjectDataServer projectDataServer, bool enable)
			{
				this.projectDataServer = projectDataServer;
				if (enable)
				{
					// StartTrace resets every counter and list, so a tracer enabled here begins
					// from zero.
					StartTrace ();
				}
			}

			#endregion ProjectDataServerTracer Constructors

			#region Public and Internal Methods
			
			/// <summary>
			/// Accessor to ObjectsCreatedTimeTotal
			/// contains time in ticks for all object creations</br>
			/// Value is set by PDS (add)
			/// </summary>
			public long ObjectsCreatedTimeTotal
			{
				get
				{
					return objectsCreatedTimeTotal;
				}
				// Neither this setter nor the other setters check traceEnabled, so values are
				// recorded even while tracing is paused or stopped.
				set
				{
					//Value = new total time value
					this.dsoCreationDurationArray.Add(value);
					this.objectsCreatedTimeTotal = value;
				}
			}
			
			/// <summary>
			///  Accessor to ObjectsCreated
			/// contains amount of object created</br>
			/// Value is increased / decreased by PDS
			/// </summary>
			public int ObjectsCreated
			{
				get
				{
					return objectsCreated;
				}
				set //set new overall value
				{ 
					objectsCreated = value; 
				}
			}
			
			
			/// <summary>
			/// Accessor to TraceEnabled. Property get.
			/// Used when PDS verifies whether trace is on or off
			/// </summary>
			public bool TraceEnabled
			{
				get
				{
					return traceEnabled;
				}
			}

			/// <summary>
			/// Accessor to PropertySpecsCreated
			/// contains amount of property specs created</br>
			/// Value is increased / decreased by PDS
			/// </summary>
			public int PropertySpecsCreated
			{
				get
				{
					return propertySpecsCreated;
				}
				set //set new overall value 
				{  
					propertySpecsCreated = value;  
				}
			}
			
			/// <summary>
			/// Accessor to PropertySpecsCreationTotalDuration
			/// contains total duration
			/// </summary>
			public long PropertySpecsCreationTotalDuration
			{
				get
				{
					return specCreationDurationTotal;
				}
				set //set new overall value 
				{  
					specCreationDurationTotal = value;  
				}
			}

			/// <summary>
			/// Accessor to AmountOfPropertySpecValuesSet
			/// contains amount of Property spec values set</br>
			/// Value is increased / decreased by PDS
			/// </summary>
			public int AmountOfPropertySpecValuesSet
			{
				get
				{
					return propertySpecValuesSet;
				}
				set //set new overall value 
				{  
					propertySpecValuesSet = value;  
				}
			}
			
			//Tracer Functions

			/// <summary>
			/// Start tracing events
			/// </summary>
			public void StartTrace()
			{
				// Starting always clears earlier counters and lists; use ContinueTrace to keep
				// them.
				this.traceEnabled = true;

				//Initalize lists
				initializeTraceCollectors();

			}

			/// <summary>
			/// This method:
			/// 1. Stops tracing events<br>
			/// 2. Prints the traced values as messages<br>
			/// Objects Created</br>
			/// Sum of time used to create objects<br>
			/// Propertyspecs Created<br>
			/// Sum of time used to create PSs<br>
			/// Amount of Property Spec Values Set<br>
			///Sum of time used to set PS values<br>
			///END OF TRACER LOGS
			/// </summary>
			public void StopTrace()
			{
				// Reports only while tracing is on, so after PauseTrace this method prints
				// nothing. It does not reset the counters or lists.
				if (traceEnabled)
				{
					this.traceEnabled = false;
					
					projectDataServer.generateGeneralMessage("Displaying ProjectDataServer tracer logs", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
					//Finish up object creation tracing --analysis
					if (ObjectsCreated > 0)
					{
						projectDataServer.generateGeneralMessage("Amount of objects created: " + ObjectsCreated, DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
						projectDataServer.generateGeneralMessage("Total duration in object creation: " + ObjectsCreatedTimeTotal + " ticks", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
						
						if (objectsCreated > 0)
						{
							// Integer division truncates: 10 ticks over 3 objects reports 3 ticks.
							projectDataServer.generateGeneralMessage("Duration per object: " + (ObjectsCreatedTimeTotal / objectsCreated) + " ticks ", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
						}
						else
						{
							projectDataServer.generateGeneralMessage("Duration per object cannot be counted. 0 objects.", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
						}

						//Analyze DSO Creation Data in greater detail
						projectDataServer.generateGeneralMessage("Analyzing dso creation in more detail:...", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
						projectDataServer.generateGeneralMessage("ArrayList holds " + dsoCreationDurationArray.Count + " items.", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
						projectDataServer.generateGeneralMessage("The following object creation events took more time than 0 ticks: Begin.", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
						// This guard is what keeps the index 0 and Count-1 reads below from
						// running on an empty list.
						if (dsoCreationDurationArray.Count > 0)
						{
							int valueExceedsZeroTickCount = 0;
							for (int i = 0; i < dsoCreationDurationArray.Count; i++)
							{
								// An unboxing cast, so every entry must be a boxed long; any other
								// type throws InvalidCastException.
								if (((long)dsoCreationDurationArray[i]) > 0)
								{
									valueExceedsZeroTickCount++; //counter
									projectDataServer.generateGeneralMessage("item " + i + ": " + dsoCreationDurationArray[i] + " ticks.", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
								}
							}
							projectDataServer.generateGeneralMessage("The following object creation events took more time than 0 ticks: End.", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
							projectDataServer.generateGeneralMessage("Total amount of objects, which creation time exceeded 0 ticks = " + valueExceedsZeroTickCount, DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
							
							//Sort ArrayList
							dsoCreationDurationArray.Sort(new DSOcreationTimeTaken());

							// Index 0 is reported as the minimum and the last index as the
							// maximum, so this relies on DSOcreationTimeTaken ordering the entries
							// in ascending order.
							projectDataServer.generateGeneralMessage("ArrayList min duration value = " + dsoCreationDurationArray[0], DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
							projectDataServer.generateGeneralMessage("ArrayList max duration value = " + dsoCreationDurationArray[dsoCreationDurationArray.Count-1], DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);

							projectDataServer.generateGeneralMessage("Analyzing dso creation in more detail:...", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
							long totalDurationOfTop20MinItems=0;
							long totalDurationOfTop20MaxItems=0;
							// With fewer than 20 entries both loops cover the whole list: with 5
							// entries, both totals sum the same five values.
							for (int x = 0; x < dsoCreationDurationArray.Count && x < 20; x++)
							{
								totalDurationOfTop20MinItems += (long)dsoCreationDurationArray[x];
							}
							
							// Walks the last 20 indices from the end: with 30 entries, y runs from
							// 29 down to 10. The y >= 0 test stops at the start of shorter lists.
							for (int y = dsoCreationDurationArray.Count-1; y > dsoCreationDurationArray.Count-21 && y >= 0; y--)
							{
								totalDurationOfTop20MaxItems += (long)dsoCreationDurationArray[y];
							}
							projectDataServer.generateGeneralMessage("duration total of 20 least time consuming operations = " + totalDurationOfTop20MinItems + "ticks.", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
							projectDataServer.generateGeneralMessage("duration total of 20 most time consuming operations = " + totalDurationOfTop20MaxItems + "ticks.", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
						}
					}
					else
					{
						projectDataServer.generateGeneralMessage("No objects created.", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
					}

					if (PropertySpecsCreated > 0)
					{
						projectDataServer.generateGeneralMessage("Proceeding to PropertySpec analyzes...", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
						projectDataServer.generateGeneralMessage("Amount of PropertySpecs created: " + propertySpecsCreated, DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
						projectDataServer.generateGeneralMessage("Total duration in PropertySpec creation: " + specCreationDurationTotal + " ticks", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
						// The PropertySpecsCreated > 0 check above keeps this division from
						// dividing by zero.
						projectDataServer.generateGeneralMessage("Duration per propertySpec: " + (specCreationDurationTotal / propertySpecsCreated) + " ticks ", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
						projectDataServer.generateGeneralMessage("Proceed to other analyzes...", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
						// Value-setting figures are only reported when at least one PropertySpec
						// was created.
						projectDataServer.generateGeneralMessage("Amount of PropertySpecs values set: " + propertySpecValuesSet, DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
						projectDataServer.generateGeneralMessage("Total duration in PropertySpec value setting: " + specValueSettingDurationTotal + " ticks", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
						// Without this check, zero values set would throw DivideByZeroException.
						if (propertySpecValuesSet > 0)
						{
							projectDataServer.generateGeneralMessage("Duration per propertySpec value setting: " + (specValueSettingDurationTotal / propertySpecValuesSet) + " ticks ", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
						}
						projectDataServer.generateGeneralMessage("End of ProjectDataServer tracer logs", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
					}
					else
					{
						projectDataServer.generateGeneralMessage("No PropertySpecs created.", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
					}
					projectDataServer.generateGeneralMessage("Trace log listing ends. EOF", DRAVEVIO.PCM.Data.EnumTypes.MessageCategory.Message);
				}
			}

			/// <summary>
			/// Pause tracer. <c>traceEnabled</c>=false
			/// Array list remains
			/// </summary>
			public void PauseTrace()
			{
				if (traceEnabled)
				{
					this.traceEnabled = false;
				}
			}

			/// <summary>
			/// Continue tracer. Init values have been collected
			/// </summary>
			public void ContinueTrace()
			{
				// No reset happens here, so resuming after PauseTrace or StopTrace keeps adding to
				// the earlier data.
				if (!this.traceEnabled) //If tracing is suspended, val is set to true
				{
					this.traceEnabled = true;
				}
			}
	
			/// <summary>
			/// Stops tracer and initializes collection arrays
			/// All traced values will be lost
			/// </summary>
			public void CancelTrace()
			{
				// When tracing is already paused or stopped, nothing is cleared and the collected
				// data stays.
				if (traceEnabled)
				{
					this.traceEnabled = false;

					initializeTraceCollectors();
				}
			}

			#endregion Public and Internal Methods

			#region Private Methods
			/// <summary>
			/// Initiates the following tracer collecting arrays:<br>
			/// dsoCreationDurationArray<br>
			/// dsoSpecificTimingData<br>
			/// </summary>
			private void initializeTraceCollectors()
			{
				objectsCreated = 0;
				objectsCreatedTimeTotal = 0;
				propertySpecsCreated = 0;
				specCreationDurationTotal = 0;
				propertySpecValuesSet = 0;
				specValueSettingDurationTotal = 0;

				// New list instances replace the old ones, so any earlier reference to them keeps
				// the old data.
				dsoCreationDurationArray = new ArrayList();
				dsoSpecificTimingData = new ArrayList(627);

				for (int i = 0; i < dsoSpecificTimingData.Count; i++)
				{
					dsoSpecificTimingData.Add(new ArrayList()); 
				}
			}
			
			#endregion Private Methods
	}
}
