namespace TALRANIA.ProtocolFraming.BackOffice
{
    /// <summary>
    /// Bảng trạng thái.
    /// 
    /// Bắt đầu từ trạng thái Idle:
    ///     nhận được 'R' rồi chuyển qua trạng thái R
    ///     nhận được 'B' rồi chuyển qua trạng thái B
    /// Trạng thái R:
    ///     nhận được 'T' rồi chuyển qua trạng thái T
    ///     nhận được 'R' sẽ tiếp tục ở trạng thái này
    ///     nhận được ký tự khác thì trở về trạng thái Idle
    /// Trạng thái T:
    ///     nhận được STX rồi chuyển qua trạng thái Sequence
    ///     nhận được 'R' rồi chuyển qua trạng thái R
    ///     nhận được 'B' rồi chuyển qua trạng thái B
    ///     nhận được ký tự khác thì trở về trạng thái Idle
    /// Trạng thái B:
    ///     nhận được 'O' rồi chuyển qua trạng thái O
    ///     nhận được 'R' rồi chuyển qua trạng thái R
    ///     nhận được ký tự khác thì trở về trạng thái Idle
    /// Trạng thái O:
    ///     nhận được STX rồi chuyển sang trạng thái Sequence
    ///     nhận được 'R' rồi chuyển sang trạng thái R
    ///     nhận được ký tự khác thì trở về trạng thái Idle
    /// Trạng thái Sequence:
    ///     nhận được STX rồi chuyển sang trạng thái PacketType
    ///     nhận được ETX thì trở về trạng thái Idle
    ///     mọi giá trị còn lại sẽ vào frame Sequence
    /// Trạng thái PacketType:
    ///     nhận được STX thì sang trạng thái Data, reset dòng thông tin
    ///     nhận được ETX thì trở về trạng thái Idle
    ///     mọi giá trị còn lại sẽ vào frame PacketType
    /// Trạng thái Data:
    ///     nhận được STX thì add dòng thông tin vào danh sách, reset dòng thông tin
    ///     nhận được ETX thì trở về trạng thái Idle, xử lý frame tin nhắn
    ///     mọi giá trị còn lại thêm vào dòng thông tin Data
    /// 
    /// </summary>
    public class BackOfficeCommonFraming
    {
	}
}
