/*
 * Tests for cells, lists and streams. Each test builds a source, records what its listeners hear
 * in a local list or counter, drives it by assignments or sends, and asserts the exact sequence
 * heard.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace GameCore.Tests
{
	public class CellsAndStreamsTests
	{
		[Fact]
		public void CellNotifiesOnlyWhenItsValueChanges()
		{
			var cell = new FloatCell(1f);
			var heard = new List<float>();
			cell.ListenUpdates(heard.Add);

			// Setting the unchanged 1 stays silent, += 2 moves it to 3 and is heard, and a later =
			// 3 is no change, so only { 3 } is heard.
			cell.value = 1f;
			cell.value += 2f;
			cell.value = 3f;

			Assert.Equal(new[] { 3f }, heard);
		}

		[Fact]
		public void BindFiresAtOnceThenOnEachChange()
		{
			var cell = new Cell<int>(4);
			var heard = new List<int>();
			cell.Bind(heard.Add);

			cell.value = 5;

			// Bind yields the current 4 at once, unlike ListenUpdates, and then 5.
			Assert.Equal(new[] { 4, 5 }, heard);
		}

		[Fact]
		public void CollectorDisconnectsAllOnDisposeAndCollectsAgainAfter()
		{
			var stream = new Stream<int>();
			var cell = new BoolCell();
			var collector = new ConnectionCollector();
			var heard = 0;
			stream.Listen(val => heard++).AddTo(collector);
			cell.ListenUpdates(val => heard++).AddTo(collector);

			// One Dispose must cut both the stream and the cell listener, yet the collector must
			// still be usable: the new listener hears 2, then a second Dispose cuts it too.
			collector.Dispose();
			stream.Send(1);
			cell.value = true;
			Assert.Equal(0, heard);

			stream.Listen(val => heard++).AddTo(collector);
			stream.Send(2);
			Assert.Equal(1, heard);
			collector.Dispose();
			stream.Send(3);
			Assert.Equal(1, heard);
		}

		[Fact]
		public void CellListStreamsFireOnAddAndOnRemove()
		{
			var list = new CellList<string>();
			var added = new List<string>();
			var updates = 0;
			list.addStream.Listen(added.Add);
			list.updateStream.Listen(val => updates++);

			list.Add("a");
			list.Add("b");
			Assert.True(list.Remove("a"));
			Assert.False(list.Remove("a"));

			Assert.Equal(new[] { "a", "b" }, added);
			// Two adds and the one remove that succeeded make 3 updates; the failed second remove
			// fires nothing.
			Assert.Equal(3, updates);
			Assert.Equal(new[] { "b" }, list);
		}

		[Fact]
		public void CellSelectFollowsItsSourceAndNotifiesOnlyWhenTheMappedValueChanges()
		{
			var source = new Cell<int>(1);
			var even = source.Select(val => val % 2 == 0);
			var heard = new List<bool>();
			even.ListenUpdates(heard.Add);

			source.value = 3;
			source.value = 4;

			// 3 keeps the mapped value false and is not heard; 4 flips it to true once.
			Assert.True(even.value);
			Assert.Equal(new[] { true }, heard);
		}

		[Fact]
		public void StreamWhereFiltersAndSelectMaps()
		{
			var stream = new Stream<int>();
			var heard = new List<string>();
			stream.Where(val => val > 1).Select(val => "#" + val).Listen(heard.Add);

			stream.Send(1);
			stream.Send(2);

			Assert.Equal(new[] { "#2" }, heard);
		}

		[Fact]
		public void PairStreamDeliversBothValues()
		{
			var stream = new Stream<string, float>();
			UniRx.Tuple<string, float> heard = null;
			stream.Listen(val => heard = val);

			stream.Send("repair", 0.5f);

			Assert.Equal("repair", heard.Item1);
			Assert.Equal(0.5f, heard.Item2);
		}

		[Fact]
		public void EmptyStreamReachesListenersWithAndWithoutParameter()
		{
			var stream = new EmptyStream();
			var heard = 0;
			stream.Listen(() => heard++);
			stream.Listen(val => heard += 10);

			stream.Send();

			// Both kinds of listener run, so one send adds 1 + 10.
			Assert.Equal(11, heard);
		}

		[Fact]
		public void ListenersRunInPriorityOrderAndMayDisconnectWhileSending()
		{
			var stream = new Stream<int>();
			var order = new List<string>();
			IDisposable self = null;
			stream.Listen(val => order.Add("post"), Priority.Post);
			self = stream.Listen(val => { order.Add("normal"); self.Dispose(); });
			stream.Listen(val => order.Add("pre"), Priority.Pre);

			stream.Send(1);
			stream.Send(2);

			// Delivery follows priority, not the order of registration; the normal listener
			// disposes itself during the first send, so the second send reaches only pre and post.
			Assert.Equal(new[] { "pre", "normal", "post", "pre", "post" }, order);
		}
	}
}
